/*
 * Handles a boss tutorial in timed stages. A combined-cubes event hides the hands. A boss hit
 * deactivates the hands and shows an animation near the first HUD goal. After 0.5 s it posts the
 * boss-start and objective-update events, and after a further 2.5 s it hides the animation and
 * ends the tutorial. Without a CountdownTimer component, every stage runs immediately in the same
 * call. Every accepted event advances the tag and the event index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LandaRen
{
	public class TutorialController20 : TutorialController
	{
		[SerializeField] private GameObject uiAnimObject;
		
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			DisplayElement de = GetDisplayElement();
			int evtInt = tutorialParams.GetIntExtra("event", 0);
			TutorialEvent te = (TutorialEvent) evtInt;
			
			if (!de.IsExpectingEvent(te))
			{
				return false;
			}
			
			de.IncrementText();
			TutorialEvent current = de.GetCurrentTutorialEvent();
			
			if (current == TutorialEvent.COMBINED_CUBES)
			{
				TutorialHandler.Instance.Hands.HideHands();
			}
			
			if (current == TutorialEvent.BOSS_HIT)
			{
				TutorialHandler.Instance.Hands.Deactivate();
				
				ShowAnimationForUI();
				SetupDelayedEvent();
			}
			
			TutorialHandler.Instance.IncrementTag();	
			de.IncrementEventIndex();
			
			return true;
		}
		
		private void SetupDelayedEvent()
		{
			CountdownTimer timer = GetComponent<CountdownTimer>();
			
			if (timer != null)
			{
				// The callback is assigned before the timer starts, so it is in place when the 0.5
				// s run finishes.
				timer.onTimerEnded = StartHudUpdate;
				timer.SetupTimer(0.5f);
				timer.StartTimer();
			}
			else
			{
				StartHudUpdate();
			}
		}
		
		public void StartHudUpdate()
		{
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_START);	
			EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
			
			CountdownTimer timer = GetComponent<CountdownTimer>();
			
			if (timer != null)
			{
				// This method itself runs as the timer's callback. The same timer is stopped,
				// given EndTutorial as its new callback and started again for the second 2.5 s
				// stage.
				timer.StopTimer();
				timer.onTimerEnded = EndTutorial;
				timer.SetupTimer(2.5f);
				timer.StartTimer();
			}
			else
			{
				EndTutorial();
			}
		}
		
		public void EndTutorial()
		{
			// uiAnimObject is used here without a null check, unlike in ShowAnimationForUI.
			uiAnimObject.SetActive(false);
			TutorialHandler.Instance.EndTutorial();
		}
		
		private void ShowAnimationForUI() {
			if (uiAnimObject != null) {
				GameHudScreen hudScreen = GetHudScreen();
				if (hudScreen != null) {	
					DisplayElement de = GetDisplayElement();
					// Fallback screen position, used when the HUD reports no goal positions.
					// Otherwise only the first goal position is used.
					Vector3 nguiPosition = new Vector3(100, 20, -1f);
					
					// Show On Goals
					List<Vector3> positions = hudScreen.GetGoalsPositions();
					if (positions != null && positions.Count > 0) {
						nguiPosition = positions[0];
					}
					
					Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(nguiPosition);
					worldPoint.z = -1.0f;
					// World-unit offset from the goal: 0.5 down and 1.5 to the right.
					worldPoint.y -= 0.5f;
					worldPoint.x += 1.5f;
					
					uiAnimObject.transform.position = worldPoint;
					uiAnimObject.SetActive(true);
				}
			}	
		}
		
		public override void SkipClicked() {
			// Posts the same two HUD events as StartHudUpdate, without the animation or the timed
			// ending.
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOSS_START);	
			EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
		}
	}
}
