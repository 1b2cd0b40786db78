/*
 * Runs a rotten-meat tutorial that shows the hands and disables boosters during setup. A
 * combined-cubes event hides the hands once the tag is 2 or more. Destroying rotten meat advances
 * the tag and shows the hands again. The tag changes only on that event, although the text and
 * event index advance on every accepted one. The delayed HUD methods chain 0.5 s to the boss-start
 * and objective updates, then 2.5 s to hiding the animation and ending the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LandaRen
{
	public class TutorialController49 : TutorialController
	{
		[SerializeField] private GameObject uiAnimObject;
		
		public override void Setup()
		{
			TutorialHandler.Instance.ShowHands();
			SetBoosterClickable(false);
		}
		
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
			
			// This tests the tag as it stands, because nothing before this point increments it.
			if (current == TutorialEvent.COMBINED_CUBES && TutorialHandler.Instance.TagFocused >= 2)
			{
				TutorialHandler.Instance.Hands.HideAndDeactivate();
			}
			
			if (current == TutorialEvent.ROTTENMEAT_DESTROYED)
			{
				// The tag is incremented before the hands are shown, so they appear at the next
				// tag's target.
				TutorialHandler.Instance.IncrementTag();
				TutorialHandler.Instance.ShowHands();
			}
			
			de.IncrementEventIndex();
			return true;
		}
		
		private void SetupDelayedEvent()
		{
			CountdownTimer timer = GetComponent<CountdownTimer>();
			
			if (timer != null)
			{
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
				// Runs as the timer's own callback, so the same timer is stopped and re-armed with
				// EndTutorial for the second stage.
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
			uiAnimObject.SetActive(false);
			TutorialHandler.Instance.EndTutorial();
		}
		
		private void ShowAnimationForUI() {
			if (uiAnimObject != null) {
				GameHudScreen hudScreen = GetHudScreen();
				if (hudScreen != null) {	
					DisplayElement de = GetDisplayElement();
					// Used when the HUD reports no goals. Otherwise the first goal position
					// applies, offset 0.5 down and 1.5 right in world units.
					Vector3 nguiPosition = new Vector3(100, 20, -1f);
					
					// Show On Goals
					List<Vector3> positions = hudScreen.GetGoalsPositions();
					if (positions != null && positions.Count > 0) {
						nguiPosition = positions[0];
					}
					
					Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(nguiPosition);
					worldPoint.z = -1.0f;
					worldPoint.y -= 0.5f;
					worldPoint.x += 1.5f;
					
					uiAnimObject.transform.position = worldPoint;
					uiAnimObject.SetActive(true);
				}
			}	
		}
	}
}
