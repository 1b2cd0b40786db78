/*
 * Teaches the shake mechanic. Setup subscribes to shake events, starts shake charging with a
 * maximum of 3 and a reset, and hides the booster buttons. It points the hand at the shake button
 * and arms a 3.5 s timer that shows the hands once. When the reported charge first reaches 1,
 * tiles and blockers are darkened and the hand goes back to the button. Pressing shake advances
 * the display, restores the game's normal charge amount and ends the tutorial 5 s later. Setup and
 * ShakeTriggered both require a CountdownTimer component on this object. Once the tutorial ends or
 * is skipped, every handler does nothing.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController6 : TutorialController
	{
		[SerializeField] private GameObject uiAnimObject;
		
		/// <summary>
		/// Holds the last charge read. Once it reaches 1 it stops updating: readings of 0.4, 0.8
		/// and 1.0 trigger the darkening on the third, and a later 0.2 is ignored.
		/// </summary>
		private float shakeCharge = 0;
		/// <summary>
		/// Lets ShowHandsOnDragons show the hands only on its first run after Setup.
		/// </summary>
		private bool handOnButton = true;
		
		/// <summary>
		/// Cleared by EndShakeTutorial and SkipClicked, after which events and callbacks are
		/// ignored.
		/// </summary>
		private bool tutorialActive = true;
		
		public override void Setup()
		{
			tutorialActive = true;
			
			EventBroadcaster.Instance.AddObserver(EventNames.SHAKE_VALUE_UPDATE, ShakeValueUpdate);
			EventBroadcaster.Instance.AddObserver(EventNames.INGAME_SHAKE_BUTTON_CLICKED, ShakeTriggered);
			
			Parameters initParams = new Parameters();
			initParams.PutExtra("chargeMax", 3);
			initParams.PutExtra("reset", true);
			
			EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_INITIALIZE_TUTORIAL, initParams);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HIDE_BOOSTERBUTTONS);
			
			AssignHandOnShakeButton();
			
			CountdownTimer timer = GetComponent<CountdownTimer>();
			timer.SetupTimer(3.5f);
			timer.onTimerEnded = ShowHandsOnDragons;
			timer.StartTimer();
			
			handOnButton = true;
		}
		
		void OnDestroy()
		{
			// Unsubscribes the same handlers Setup registered, so the broadcaster holds no
			// callbacks to this destroyed object.
			EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.SHAKE_VALUE_UPDATE, ShakeValueUpdate);
			EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_SHAKE_BUTTON_CLICKED, ShakeTriggered);
		}
		
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			// After the tutorial ends or is skipped, events are refused before the display element
			// is touched.
			if (!tutorialActive) {
				return false;
			}
			
			DisplayElement de = GetDisplayElement();
			int evtInt = tutorialParams.GetIntExtra("event", 0);
			TutorialEvent te = (TutorialEvent) evtInt;
	
			if (!de.IsExpectingEvent(te))
			{
				return false;
			}
			
			de.IncrementText();
			TutorialEvent current = de.GetCurrentTutorialEvent();
			int previousTag = TutorialHandler.Instance.TagFocused;
			TutorialHandler.Instance.IncrementTag();
			
			if (current == TutorialEvent.COMBINED_CUBES)
			{
				TutorialHandler.Instance.Hands.HideAndDeactivate();
			}
			
			de.IncrementEventIndex();
			return true;
		}
		
		public void ShakeValueUpdate(Parameters shakeParams)
		{
			if (!tutorialActive) {
				return;
			}
			
			if (shakeCharge < 1)
			{
				shakeCharge = shakeParams.GetFloatExtra("shakeCharge", 0f);
				
				// Only the first reading at or above 1 gets here, because later updates fail the
				// outer check.
				if (shakeCharge >= 1) {
					TutorialHandler.Instance.ignoreTag = false;
				
					GravityTileUtils.DarkenCubesForTutorial();
					GravityBlockerUtils.DarkenBlockersForTutorial();
					
					GamePlayManager.Instance.GetHintHandler().StopHint();
					AssignHandOnShakeButton();
				}
			}
		}
		
		public Vector3 AssignHandOnShakeButton()
		{
			Vector3 shakeButtonPosition = Vector3.zero;
			GameHudScreen hudScreen = GetHudScreen();
			
			if (hudScreen != null) {
				Vector3 buttonPos = hudScreen.GetShakeButtonPos();
				Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(buttonPos);
				worldPoint.z = -1f;
				
				// The returned position has z = 0 and no lift. The hand target itself is raised
				// 0.45 above the button.
				shakeButtonPosition = new Vector3(worldPoint.x, worldPoint.y, 0);
				
				worldPoint.y += 0.45f;
				TutorialHandler.Instance.Hands.SetTarget(worldPoint);
				TutorialHandler.Instance.Hands.ShowHands();
			}
			
			return shakeButtonPosition;
		}
		
		public void ShowHandsOnDragons()
		{
			if (!tutorialActive) {
				return;
			}
			
			if (handOnButton)
			{
				TutorialHandler.Instance.ShowHands();
				handOnButton = false;
			}
		}
		
		public void ShakeTriggered()
		{
			if (!tutorialActive) {
				return;
			}
			
			TutorialHandler.Instance.Hands.HideAndDeactivate();
			
			DisplayElement de = GetDisplayElement();
			de.IncrementText();
			de.IncrementEventIndex();
			
			CountdownTimer timer = GetComponent<CountdownTimer>();
			// The same timer Setup used is given a new 5 s duration and a new callback.
			timer.SetupTimer(5f);
			timer.onTimerEnded = EndShakeTutorial;
			timer.StartTimer();
			
			Parameters initParams = new Parameters();
			// Restores the charge maximum from game constants in place of the tutorial's 3,
			// resetting the charge.
			int shakeChargeMax = GameConstants.Instance.Get<int>("SHAKE_CHARGE_AMOUNT");
			initParams.PutExtra("chargeMax", shakeChargeMax);
			initParams.PutExtra("reset", true);
			
			EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_INITIALIZE_TUTORIAL, initParams);
		}
		
		public void EndShakeTutorial() {
			// TutorialHandler.EndTutorial is called before the flag is cleared, so the flag is
			// still true while it runs.
			TutorialHandler.Instance.EndTutorial();	
			tutorialActive = false;
		}
		
		public override void SkipClicked() {
			tutorialActive = false;
			
			Parameters initParams = new Parameters();
			int shakeChargeMax = GameConstants.Instance.Get<int>("SHAKE_CHARGE_AMOUNT");
			initParams.PutExtra("chargeMax", shakeChargeMax);
			// Unlike ShakeTriggered, skipping keeps the current charge (reset false) while
			// restoring the normal maximum.
			initParams.PutExtra("reset", false);
			
			EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_INITIALIZE_TUTORIAL, initParams);
		}
	}
}
