/*
 * Runs a tutorial that waits four seconds before showing an arrow and the hands and waiting for
 * input. Each accepted event advances the text, the tag and the event index. The hands are
 * re-shown while the tag is 2 or less and hidden once it passes 2.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController14 : TutorialController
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
			
			// For example, going from tag 2 to tag 3 hides the hands, while going from tag 1 to
			// tag 2 shows them again.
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
			
			CountdownTimer timer = gameObject.GetComponent<CountdownTimer>();
			
			// With no CountdownTimer on this object, StartTutorial runs immediately and skips the
			// 4 s wait.
			if (timer != null) {
				timer.SetupTimer(4f);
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
