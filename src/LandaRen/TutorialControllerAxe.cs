/*
 * Axe booster tutorial built on the shared booster handler. Each booster click points the hand at
 * a tutorial blocker and makes the booster unclickable. Combining cubes re-enables the booster and
 * points back to its button. Blocker destruction ends the tutorial once the tag reaches 5.
 */
namespace LandaRen
{
	using UnityEngine;
	
	public class TutorialControllerAxe : TutorialControllerBoosters
	{
		public override void ProcessBoosterEvent(TutorialEvent current, BoosterConstants.MainGameBoosterType boosterType)
		{
			if (current == TutorialEvent.BOOSTER_CLICKED){
				AssignHandOnObject(boosterType);
				
				TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;
				objectTutorialTag++;
				SetBoosterClickable(false);

			}else if (current == TutorialEvent.OBS_BLOCKER_DESTROYED){
				SetBoosterClickable(false);
				// Tag 2 is only reached after the first click; this step bumps it to 3 and shows
				// the hands again.
				if (objectTutorialTag == 2){
					TutorialHandler.Instance.IncrementTag();
					TutorialHandler.Instance.ShowHands();
					objectTutorialTag++;
				}
				if (objectTutorialTag >= 5){
					TutorialHandler.Instance.EndTutorial();
				}
			}else if (current == TutorialEvent.COMBINED_CUBES){
				SetBoosterClickable(true);
				objectTutorialTag++;
				
				TutorialHandler.Instance.IncrementTag();
				AssignHandOnBoosterButton((BoosterConstants.MainGameBoosterType)TutorialHandler.Instance.TutorialBoosterType);
			}
		}
	}
}
