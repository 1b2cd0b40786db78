/*
 * Runs a tutorial that waits one second, then shows an arrow and the hands and waits for input.
 * Each expected event advances the text, the tag and the event index. The hands stay visible
 * through tag 2 and are hidden from tag 3 on.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController10 : TutorialController
	{
		[SerializeField] private GameObject arrowObject;
		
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
			
			TutorialHandler.Instance.IncrementTag();
			
			// After the increment, tags 1 and 2 keep the hands shown. Reaching tag 3 or higher
			// hides them.
			if (TutorialHandler.Instance.TagFocused > 2) {
				TutorialHandler.Instance.Hands.HideAndDeactivate();
			}
			else
			{
				TutorialHandler.Instance.ShowHands();
			}
			
			de.IncrementEventIndex();
			return true;
		}
		
		public override void Setup() {
			TutorialHandler.Instance.Hands.HideAndDeactivate();
			// The shake trail is hidden only by this controller's setup.
			TutorialHandler.Instance.SetShakeTrailVisible(false);
			
			CountdownTimer timer = gameObject.GetComponent<CountdownTimer>();
			
			// Without a CountdownTimer component on this object, the tutorial starts at once
			// instead of after 1 second.
			if (timer != null) {
				timer.SetupTimer(1f);
				timer.onTimerEnded = StartTutorial;
				timer.StartTimer();
			}
			else
			{
				StartTutorial();
			}
		}
		
		public void StartTutorial()
		{
			arrowObject.gameObject.SetActive(true);
			TutorialHandler.Instance.ShowHands();
			TutorialHandler.Instance.SetState(TutorialState.AWAIT_INPUT);
		}
	}
}
