/*
 * Runs a tutorial that hides the hands and disables boosters during setup. After 4.2 s it shows an
 * arrow and the hands and waits for input. Every accepted event advances the tag and hides the
 * hands.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController48 : TutorialController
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
			// Every accepted event hides the hands, whatever the tag or the event type.
			TutorialHandler.Instance.Hands.HideAndDeactivate();
			
			de.IncrementEventIndex();
			return true;
		}
		
		public override void Setup()
		{
			TutorialHandler.Instance.Hands.HideAndDeactivate();
			
			CountdownTimer timer = gameObject.GetComponent<CountdownTimer>();
			
			if (timer != null) {
				timer.SetupTimer(4.2f);
				timer.onTimerEnded = StartTutorial;
				timer.StartTimer();
			}
			else
			{
				StartTutorial();
			}
			
			// Runs right away during Setup, not after the 4.2 s delay.
			SetBoosterClickable(false);
		}
		
		public void StartTutorial()
		{
			arrowObject.gameObject.SetActive(true);
			TutorialHandler.Instance.ShowHands();
			TutorialHandler.Instance.SetState(TutorialState.AWAIT_INPUT);
		}
	}
}
