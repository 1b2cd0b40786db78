/*
 * Shared base for booster tutorials. ProcessTutorialEvent checks the incoming event against the
 * display element, then passes the current step and the event's booster type to the virtual
 * ProcessBoosterEvent, which subclasses override. The default steps move a hand onto a tagged
 * object after a booster click, onto a newly created bomb, or back to the booster button after an
 * explosion, and end the tutorial once the tag reaches 3. Prepare must run before StartFliers,
 * since the flier uses the stored type and amount; SkipClicked undoes the state for that stored
 * booster.
 */
namespace LandaRen
{
	using UnityEngine;
	
	public class TutorialControllerBoosters : TutorialController
	{
		protected BoosterConstants.MainGameBoosterType boosterType;
		protected int boosterAmount;
		/// <summary>
		/// Counter shared with subclasses; it picks which tagged object or blocker the hand targets
		/// and gates when the tutorial ends.
		/// </summary>
		protected int objectTutorialTag = 1;
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			DisplayElement displayElement = GetDisplayElement();
			int eventN = tutorialParams.GetIntExtra("event",0);
			TutorialEvent te = (TutorialEvent)eventN;
			// Unexpected events return false without advancing the text or the event index.
			if (!displayElement.IsExpectingEvent(te)){
				return false;
			}
			displayElement.IncrementText();
			TutorialEvent current = displayElement.GetCurrentTutorialEvent();
			// The type extra falls back to 0 when the event carries none.
			BoosterConstants.MainGameBoosterType boosterType = (BoosterConstants.MainGameBoosterType)tutorialParams.GetIntExtra("type", 0);
			ProcessBoosterEvent(current, boosterType);
			displayElement.IncrementEventIndex();
			return true;
		}
		public virtual void ProcessBoosterEvent(TutorialEvent current, BoosterConstants.MainGameBoosterType boosterType){
			Debug.Log("current: " + current);
			if (current == TutorialEvent.BOOSTER_CLICKED){
				AssignHandOnObject(boosterType);
				TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;
				// Tag 1 is used as is on the first click; later clicks also advance the handler's
				// tag.
				if (objectTutorialTag > 1){
					TutorialHandler.Instance.IncrementTag();
				}
				objectTutorialTag++;
			}else if (current == TutorialEvent.BOMB_CREATED_AREA || current == TutorialEvent.BOMB_CREATED_LINE ||
			          current == TutorialEvent.BOMB_CREATED_COLOR)
			{
				AssignHandOnBomb(current);
			}else if (current == TutorialEvent.BOMB_EXPLODED_AREA ||
			          current == TutorialEvent.BOMB_EXPLODED_LINE || current == TutorialEvent.BOMB_EXPLODED_COLOR){
				
				bool isEnd = false;
				// Two clicks leave the tag at 3, so the explosion after the second click ends the
				// tutorial; after only one click the hand returns to the booster button.
				if (objectTutorialTag >= 3){
					isEnd = true;
					SetBoosterClickable(false);
					TutorialHandler.Instance.EndTutorial();
				}
				
				if (!isEnd){
					AssignHandOnBoosterButton((BoosterConstants.MainGameBoosterType)TutorialHandler.Instance.TutorialBoosterType);
				}
			}

		}
		public void AssignHandOnObject(BoosterConstants.MainGameBoosterType boosterType)
		{
			GameObject tutorialObject = null;
			Debug.Log("AssignHandOnObject objectTutorialTag " + objectTutorialTag);
			// The axe targets blockers by tag, while every other booster uses generic tagged
			// objects.
			if (boosterType == BoosterConstants.MainGameBoosterType.AXE){
				tutorialObject = GamePlayManager.Instance.GetBlockerHandler().GetTutorialBlocker(objectTutorialTag);
			} else {

				tutorialObject = TutorialUtils.GetTutorialTagObject(objectTutorialTag);
			}
			if (tutorialObject != null){
				Vector3 targetPos = tutorialObject.transform.position;
				targetPos.y +=	0.3f;
				TutorialHandler.Instance.Hands.SetTarget(targetPos);
			}
		}
		
		public Vector3 AssignHandOnBoosterButton(BoosterConstants.MainGameBoosterType boosterType)
		{
			Vector3 resultPos = Vector3.zero;
			GameHudScreen hudScreen = GetHudScreen();
			if (hudScreen != null){
				string name = TutorialUtils.GetBoosterUIButtonName(boosterType);
				Vector3 screenPos = hudScreen.GetBoosterPos(name);
				Vector3 worldPos = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(screenPos);
				worldPos.z = -1f;
				
				// The returned point has z 0 and no vertical offset, for use as the flier's
				// target; the hand gets z -1 and is raised 0.45 units. Without a HUD screen,
				// Vector3.zero is returned and the hand is not moved.
				resultPos = new Vector3(worldPos.x, worldPos.y, 0f);
				worldPos.y += 0.45f;
				TutorialHandler.Instance.Hands.SetTarget(worldPos);
			}
			return resultPos;
		}
		
		public void AssignHandOnBomb(TutorialEvent current)
		{
			BombType bombType = BombType.AREA_BOMB;
			if (current == TutorialEvent.BOMB_CREATED_LINE){
				bombType = BombType.CROSS_BOMB;
			}else if (current == TutorialEvent.BOMB_CREATED_COLOR){
				bombType = BombType.COLOR_BOMB;
			}
			GravityBomb tBomb = GamePlayManager.Instance.GetBombHandler().GetBombOfType(bombType);
			if (tBomb != null){
				TutorialHandler.Instance.Hands.SetTarget(tBomb.gameObject);
			}
		}
		
		public void Prepare(BoosterConstants.MainGameBoosterType boosterType, int boosterAmount)
		{
			this.boosterType = boosterType;
			this.boosterAmount = boosterAmount;
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_HIDE_SKIP);
		}
		
		public void StartFliers()
		{
			Debug.Log("StartFliers");
			Vector3 endPos = AssignHandOnBoosterButton(boosterType);
			Transform flierTransform = this.transform.FindChild("boosterFlier");
			Transform manTransform = TutorialHandler.Instance.Panel.GetMascotTransform();
			
			// If the flier child or the mascot is missing, nothing animates, although the hand has
			// already moved to the button.
			if (flierTransform != null && manTransform != null){
				BoosterFlier flier = flierTransform.gameObject.GetComponent<BoosterFlier>();
				
				Vector3 endWorldPos = endPos;
				endWorldPos.z = -2f;
				
				// The mascot position goes from NGUI to screen to tutorial-camera world space,
				// with z set to -2 to match the end point.
				Vector3 screenPos = CamUtils.NguiToScreenPosition(manTransform.gameObject);
				
				Vector3 worldPos = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(screenPos);
				worldPos.z = endWorldPos.z;
				
				Debug.Log("Mascot position: " + worldPos);
				
				flier.SetBoosterType((int)boosterType);
				flier.StartMoving(worldPos, endWorldPos, boosterAmount, 0.8f);
			}
		}
		/// <summary>
		/// Skipping restores normal play for the prepared booster: clicking is re-enabled, the
		/// booster is deactivated, its hint is hidden, and the HUD is told it is no longer
		/// triggered.
		/// </summary>
		public override void SkipClicked ()
		{
			SetBoosterClickable(true);
			GravityBoosterHandler.Instance.DeactivateBooster(boosterType);
			Parameters param = new Parameters();
			param.PutExtra("type", (int)boosterType);
			EventBroadcaster.Instance.PostEvent(EventNames.BOOSTER_HIDE_HINT, param);
			
			Parameters  param2 = new Parameters();
			param2.PutExtra("isTriggered", false);
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_HUD_UPDATE, param2);
		}
	}
}
