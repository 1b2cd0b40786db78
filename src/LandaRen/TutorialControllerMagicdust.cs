/*
 * Magic dust tutorial. A booster click points the hand at a tagged object, and a newly created
 * color bomb draws the hand to it. The bomb's explosion ends the tutorial. If a CountdownTimer is
 * attached, the end waits 4 seconds, with the hand hidden and focus on the tiles; otherwise it
 * ends at once.
 */
namespace LandaRen
{
	using UnityEngine;
	
	public class TutorialControllerMagicdust : TutorialControllerBoosters
	{
		public override void ProcessBoosterEvent(TutorialEvent current, BoosterConstants.MainGameBoosterType boosterType)
		{
			Debug.Log("current: " + current);
			
			if (current == TutorialEvent.BOOSTER_CLICKED){
				AssignHandOnObject(boosterType);
				TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;
				if (objectTutorialTag > 1){
					TutorialHandler.Instance.IncrementTag();
				}
				objectTutorialTag++;
			}else if (current == TutorialEvent.BOMB_CREATED_COLOR)
			{
				AssignHandOnBomb(current);
			}else if (current == TutorialEvent.BOMB_EXPLODED_COLOR){
				CountdownTimer timer = this.GetComponent<CountdownTimer>();
				if (timer != null){
					timer.SetupTimer(4f);
					timer.onTimerEnded = this.EndTutorial;
					timer.StartTimer();
					
					TutorialHandler.Instance.Hands.HideAndDeactivate();
					
					TutorialUtils.FocusOnTiles(2);
				}else{
					EndTutorial();
				}
			}
		}
		/// <summary>
		/// Wraps the handler's end call so it can be assigned as the timer callback.
		/// </summary>
		public void EndTutorial(){
			TutorialHandler.Instance.EndTutorial();
		}
	}
}
