/*
 * Runs a combine-cubes tutorial with booster buttons disabled from setup. On the combined-cubes
 * event it stops a looping effects animation, but only on one display instance. It then shows a UI
 * animation over the first HUD goal and hides the hands. On level 41 it also moves the meat
 * tutorial and shows an arrow. Every accepted event advances the tag and the event index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LandaRen
{
	public class TutorialController3 : TutorialController
	{
		[SerializeField] private GameObject uiAnimObject, arrowObject;
		private string tutorial5DisplayName = "tutorialdisplay5(Clone)";
		private string tutorial5EffectsName = "tutorialeffects";
		
		public override void Setup()
		{
			TutorialHandler.Instance.ShowHands();
			// Booster buttons stay unclickable from setup onward. Nothing in this controller turns
			// them back on.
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
			
			if (current == TutorialEvent.COMBINED_CUBES)
			{
				// Matched by the exact runtime object name, clone suffix included. A renamed
				// instance skips this step.
				if (gameObject.name == tutorial5DisplayName)
				{
					Animation anim = transform.FindChild(tutorial5EffectsName).GetComponent<Animation>();
					if (anim != null) {
						// Clearing playAutomatically as well as stopping keeps the effect from
						// restarting when the object is enabled again.
						anim.playAutomatically = false;
						anim.Stop();
					}
				}
				
				ShowAnimationForUI();
				TutorialHandler.Instance.Hands.HideAndDeactivate();
				
				// Only level 41 moves the meat tutorial and shows the arrow.
				if (de.level == 41) {
					TutorialUtils.MoveMeatTutorial();
					arrowObject.SetActive(true);
				}
			}
			
			TutorialHandler.Instance.IncrementTag();	
			de.IncrementEventIndex();
			
			return true;
		}
		
		private void ShowAnimationForUI() {
			if (uiAnimObject != null) {
				GameHudScreen hudScreen = GetHudScreen();
				if (hudScreen != null) {	
					DisplayElement de = GetDisplayElement();
					// Fallback screen position, used when the HUD returns a null or empty goal
					// list.
					Vector3 nguiPosition = new Vector3(100, 20, -1f);
					
					// Show On Goals
					List<Vector3> positions = hudScreen.GetGoalsPositions();
					if (positions != null && positions.Count > 0) {
						nguiPosition = positions[0];
					}
					
					Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(nguiPosition);
					// Unlike the boss variants, no x/y offset is applied, so the animation sits
					// directly on the goal.
					worldPoint.z = -1.0f;
					uiAnimObject.transform.position = worldPoint;
					uiAnimObject.SetActive(true);
				}
			}	
		}
	}
}
