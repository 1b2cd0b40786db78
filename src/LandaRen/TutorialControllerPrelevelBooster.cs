/*
 * Pre-level booster tutorial. Setup starts the bomb handler, disables booster clicks and places a
 * serialized hand on each area bomb. It then ends the tutorial after a 4 second CountdownTimer, or
 * after 1 second when there is no timer or no bombs. Tutorial events are accepted and ignored.
 */
namespace LandaRen
{
	using UnityEngine;
	using System.Collections.Generic;

	public class TutorialControllerPrelevelBooster : TutorialController
	{
		/// <summary>
		/// Hands are matched to bombs by index, so bomb i gets hands[i]; bombs beyond the array
		/// length get no hand.
		/// </summary>
		[SerializeField] private GameObject[] hands;
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			return true;
		}
		
		public override void Setup ()
		{
			Debug.Log("Prelevel tutotrial setup");
			SetBoosterClickable(false);
			GamePlayManager.Instance.GetBombHandler().GameStarted();
			
			List<GravityBomb> areaBombs = GamePlayManager.Instance.GetBombHandler().GetAllBombs();
			if (areaBombs != null && areaBombs.Count > 0){
				//place hands on areaBombs
				for(int i = 0; i < areaBombs.Count; i++){
					if (areaBombs[i].GravityBombType == BombType.AREA_BOMB && i < hands.Length){
						GameObject hand = hands[i];
						hand.transform.position = areaBombs[i].transform.position;
						hand.SetActive(true);
					}
				}
				
				CountdownTimer timer = this.GetComponent<CountdownTimer>();
				if (timer != null){
					timer.SetupTimer(4f);
					timer.onTimerEnded = this.EndPrelevelBombTutorial;
					timer.StartTimer();
				}else{
					this.Invoke("EndPrelevelBombTutorial", 1f);
				}
				
			}else{
				this.Invoke("EndPrelevelBombTutorial", 1f);
			}
		}
		
		public void SetBoosterClickable(bool clickable){
			Parameters param = new Parameters();
			param.PutExtra("clickable", clickable);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, param);
		}
		
		public void EndPrelevelBombTutorial(){
			// Every hand in the array is hidden, including any that were never shown.
			for(int i = 0; i < hands.Length; i++){
				hands[i].SetActive(false);
			}
			TutorialHandler.Instance.EndTutorial();
		}
	}
}
