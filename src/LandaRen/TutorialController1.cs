/*
 * Runs one tutorial's step sequence. Each incoming event is checked against what the display
 * element expects, and then the text, the focus tag and the event index all advance. On a
 * combined-cubes event the hands are hidden. If the tag was 1 before that event, a UI animation is
 * also placed over the HUD limits position. When that animation ends while the tag is 2,
 * AnimationEnded advances the sequence once more and restarts cube hinting.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController1 : TutorialController
	{
		[SerializeField]
		private GameObject uiAnimObject;

		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			DisplayElement de = GetDisplayElement();
			int evtInt = tutorialParams.GetIntExtra("event", 0);
			TutorialEvent te = (TutorialEvent) evtInt;
			
			// An unexpected event is refused before any state changes, so the caller gets false
			// and nothing advances.
			if (!de.IsExpectingEvent(te))
			{
				return false;
			}
			
			de.IncrementText();
			TutorialEvent current = de.GetCurrentTutorialEvent();
			// Read before IncrementTag so the branch below sees the tag that was focused when the
			// event arrived. For example, 1 here shows the animation and leaves the tag at 2,
			// which is the value AnimationEnded waits for.
			int previousTag = TutorialHandler.Instance.TagFocused;
			TutorialHandler.Instance.IncrementTag();
			
			if (current == TutorialEvent.COMBINED_CUBES)
			{
				if (previousTag == 1)
				{
					ShowAnimationForUI();
					TutorialHandler.Instance.Hands.HideAndDeactivate();
				}
				else 
				if (TutorialHandler.Instance.TagFocused > 2)
				{
					GamePlayManager.Instance.GetHintHandler().StopHint();
					TutorialHandler.Instance.Hands.HideAndDeactivate();
				}
			}
			
			de.IncrementEventIndex();
			
			return true;
		}
		
		private void ShowAnimationForUI() {
			if (uiAnimObject != null) {
				GameHudScreen hudScreen = GetHudScreen();
				if (hudScreen != null) {	
					DisplayElement de = GetDisplayElement();
					Vector3 nguiPosition = hudScreen.GetLimitsPos();
					
					Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(nguiPosition);
					// Depth is forced to -1 whatever z ScreenToWorldPoint produced.
					worldPoint.z = -1.0f;
					uiAnimObject.transform.position = worldPoint;
					uiAnimObject.SetActive(true);
				}
			}	
		}
		
		public override void AnimationEnded() {
			// Any other tag ignores the animation's end, so this step runs only in the state set
			// up by the tag-1 branch above.
			if (TutorialHandler.Instance.TagFocused == 2)
			{
				uiAnimObject.SetActive(false);
				
				DisplayElement de = GetDisplayElement();
				de.IncrementText();
				TutorialHandler.Instance.IncrementTag();	
				de.IncrementEventIndex();
				GravityTileUtils.ResetDarkenedTutorialCubes();
				
				TutorialHandler.Instance.ignoreTag = true;
				GamePlayManager.Instance.GetHintHandler().StartHintingCubes(true);
			}
		}
	}
}
