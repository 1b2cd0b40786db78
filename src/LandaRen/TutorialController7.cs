/*
 * Runs the booster tutorial. Prepare must supply the booster type and amount before StartFliers
 * uses them. StartFliers points the hand at the booster button and sends a flier from the mascot
 * to it. Each booster-click event points the hand at the next tagged target and bumps the local
 * object counter. A following destruction or explosion either returns the hand to the booster
 * button or, after two clicks, disables boosters and ends the tutorial. A bomb-created event
 * points the hand at the first bomb of the matching type.
 */
using UnityEngine;

namespace LandaRen
{
	public class TutorialController7 : TutorialController
	{
		/// <summary>
		/// Set only by Prepare. Until then it holds the enum's default value.
		/// </summary>
		private BoosterConstants.MainGameBoosterType boosterType;
		private int boosterAmount;
		
		/// <summary>
		/// Counts booster clicks starting at 1 and picks which tagged object the hand targets.
		/// </summary>
		private int objectTutorialTag = 1;
		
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
			
			Debug.Log("current: " + current);
			
			if (current == TutorialEvent.BOOSTER_CLICKED)
			{
				AssignHandOnObject(boosterType);
				
				// The first click (counter 1) sets the booster tag without advancing the handler
				// tag. The second (counter 2) also increments it. The counter then reaches 3,
				// which ends the tutorial at the next qualifying event.
				TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;
				
				if (objectTutorialTag > 1)
				{
					TutorialHandler.Instance.IncrementTag();
				}
				
				objectTutorialTag++;
			}
			else
			if (current == TutorialEvent.OBS_BLOCKER_DESTROYED && TutorialHandler.Instance.GetLevel() == 13 || 
				current == TutorialEvent.BOMB_EXPLODED_AREA || current == TutorialEvent.BOMB_EXPLODED_LINE || 
				current == TutorialEvent.BOMB_EXPLODED_COLOR)
			{
				bool extraSwitch = false;
				
				BoosterConstants.MainGameBoosterType bType = 
					(BoosterConstants.MainGameBoosterType) tutorialParams.GetIntExtra("type", 0);	
				
				// For example, after two clicks the counter is 3, so this branch ends the
				// tutorial. After one click (counter 2) the hand goes back to the booster button
				// instead.
				if (objectTutorialTag >= 3)
				{
					extraSwitch = true;
					
					SetBoosterClickable(false);
					TutorialHandler.Instance.EndTutorial();
				}
				
				if (!extraSwitch) {
					AssignHandOnBoosterButton((BoosterConstants.MainGameBoosterType)
						TutorialHandler.Instance.TutorialBoosterType);
				}
			}
			else
			if (current == TutorialEvent.BOMB_CREATED_AREA || current == TutorialEvent.BOMB_CREATED_LINE ||
				current == TutorialEvent.BOMB_CREATED_COLOR) 
			{
				AssignHandOnBomb(current);
			}
			
			de.IncrementEventIndex();
			return true;
		}
		
		private void AssignHandOnObject(BoosterConstants.MainGameBoosterType boosterType)
		{
			GameObject target = null;
			
			// An AXE booster targets a blocker looked up by the counter. Every other type targets
			// a tagged object.
			if (boosterType == BoosterConstants.MainGameBoosterType.AXE)
			{
				target = GamePlayManager.Instance.GetBlockerHandler().GetTutorialBlocker(objectTutorialTag);
			}
			else
			{
				target = TutorialUtils.GetTutorialTagObject(objectTutorialTag);
			}
			
			if (target != null)
			{
				Vector3 goPosition = target.transform.position;
				// Raised 0.3 world units above the target's position.
				goPosition.y += 0.3f;
				TutorialHandler.Instance.Hands.SetTarget(goPosition);
			}
		}
		
		public Vector3 AssignHandOnBoosterButton(BoosterConstants.MainGameBoosterType boosterType)
		{
			Vector3 boosterPosition = Vector3.zero;
			GameHudScreen hudScreen = GetHudScreen();
			
			if (hudScreen != null) {
				string boosterName = TutorialUtils.GetBoosterUIButtonName(boosterType);
				Vector3 buttonPos = hudScreen.GetBoosterPos(boosterName);
				
				Vector3 worldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(buttonPos);
				worldPoint.z = -1f;
				// The returned position has z = 0. Only the hand target is raised by 0.45.
				boosterPosition = new Vector3(worldPoint.x, worldPoint.y, 0);
				
				worldPoint.y += 0.45f;
				TutorialHandler.Instance.Hands.SetTarget(worldPoint);
			}
			
			return boosterPosition;
		}
		
		public void AssignHandOnBomb(TutorialEvent current)
		{
			// The default covers BOMB_CREATED_AREA. Line and color events override it.
			BombType bombType = BombType.AREA_BOMB;
						
			if (current == TutorialEvent.BOMB_CREATED_LINE)
			{
				bombType = BombType.CROSS_BOMB;
			}
			else
			if (current == TutorialEvent.BOMB_CREATED_COLOR)
			{
				bombType = BombType.COLOR_BOMB;
			}
						
			GravityBomb bomb = GamePlayManager.Instance.GetBombHandler().GetBombOfType(bombType);
						
			// If no bomb of that type is found, the hands keep their previous target.
			if (bomb != null)
			{
				TutorialHandler.Instance.Hands.SetTarget(bomb.gameObject);
			}
		}
		
		public void Prepare(BoosterConstants.MainGameBoosterType boosterType, int boosterAmount) {
			this.boosterType = boosterType;
			this.boosterAmount = boosterAmount;
		}
		
		public void StartFliers() {
			Vector3 boosterPos = AssignHandOnBoosterButton(boosterType);
			Transform fliersTransform = transform.FindChild("boosterFlier");
			Transform mascotTransform = TutorialHandler.Instance.Panel.GetMascotTransform();
			
			// If the flier child or the mascot is missing, only the hand is moved to the button.
			if (fliersTransform != null && mascotTransform != null)
			{
				BoosterFlier boosterFlier = fliersTransform.gameObject.GetComponent<BoosterFlier>();
				
				Vector3 destination = boosterPos;
				// Both ends of the flight use z = -2, so the start point copies the destination's
				// depth after its screen-to-world conversion.
				destination.z = -2f;
				
				// The mascot's NGUI position is converted to screen space and then to world space
				// through the tutorial camera.
				Vector3 start = CamUtils.NguiToScreenPosition(mascotTransform.gameObject);
				Vector3 startWorldPoint = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(start);
				startWorldPoint.z = destination.z;
				
				Debug.Log("Mascot position: " + startWorldPoint);
				
				boosterFlier.SetBoosterType((int) boosterType);
				
				boosterFlier.StartMoving(startWorldPoint, destination, boosterAmount, 0.8f);
			}
		}
	}
}
