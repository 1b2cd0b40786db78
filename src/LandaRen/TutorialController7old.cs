/*
 * Drives a booster tutorial step by step. Each incoming event is checked against what the display
 * element expects, and the matching step moves a pointing hand to a board object, a bomb or the
 * booster button. A tag counter starting at 1 picks which tagged object the hand targets. It also
 * ends the tutorial once it reaches 3 at a bomb explosion, or at a blocker destruction on level
 * 13. Prepare stores the booster type and amount that StartFliers later uses to fly a booster from
 * the mascot to the booster button.
 */
namespace LandaRen
{
	using UnityEngine;
	
	public class TutorialController7old : TutorialController
	{
		BoosterConstants.MainGameBoosterType boosterType;
		int boosterAmount;
		/// <summary>
		/// Tag of the next board object to point at; it advances on each booster click and is
		/// compared against 3 to decide when the tutorial ends.
		/// </summary>
		int objectTutorialTag = 1;
		public override bool ProcessTutorialEvent(Parameters tutorialParams)
		{
			DisplayElement displayElement = GetDisplayElement();
			int eventN = tutorialParams.GetIntExtra("event",0);
			TutorialEvent te = (TutorialEvent)eventN;
			// Events the current step does not expect return false, leaving the text and the event
			// index unchanged.
			if (!displayElement.IsExpectingEvent(te)){
				return false;
			}
			
			// The step's handling runs between IncrementText and IncrementEventIndex, so the event
			// index only moves after the branch below has run.
			displayElement.IncrementText();
			
			
			TutorialEvent current = displayElement.GetCurrentTutorialEvent();
			Debug.Log("current: " + current);
			if (current == TutorialEvent.BOOSTER_CLICKED){
				AssignHandOnObject(boosterType);
				
				TutorialHandler.Instance.tagFocusedBooster = objectTutorialTag;
				// The first click uses tag 1 without touching the handler's tag; from the second
				// click on (tag 2) the handler's tag is advanced as well.
				if (objectTutorialTag > 1){
					TutorialHandler.Instance.IncrementTag();
				}
				objectTutorialTag++;
			}else if (current == TutorialEvent.OBS_BLOCKER_DESTROYED && TutorialHandler.Instance.GetLevel() == 13 || current == TutorialEvent.BOMB_EXPLODED_AREA ||
				current == TutorialEvent.BOMB_EXPLODED_LINE || current == TutorialEvent.BOMB_EXPLODED_COLOR){

				bool isEnd = false;
				BoosterConstants.MainGameBoosterType boosterType = (BoosterConstants.MainGameBoosterType)tutorialParams.GetIntExtra("type", 0);
				// After two booster clicks the tag is 3, so this step disables booster clicking
				// and ends the tutorial; otherwise the hand goes back to the booster button.
				if (objectTutorialTag >= 3){
					isEnd = true;
					Parameters param = new Parameters();
					param.PutExtra("clickable", false);
					EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, param);
					TutorialHandler.Instance.EndTutorial();
				}
				
				if (!isEnd){
					AssignHandOnBoosterButton((BoosterConstants.MainGameBoosterType)TutorialHandler.Instance.TutorialBoosterType);
				}
			}else if (current == TutorialEvent.BOMB_CREATED_AREA || current == TutorialEvent.BOMB_CREATED_LINE ||
				      current == TutorialEvent.BOMB_CREATED_COLOR){
				AssignHandOnBomb(current);
			}
			
			displayElement.IncrementEventIndex();
			return true;
		}
		
		void AssignHandOnObject(BoosterConstants.MainGameBoosterType boosterType)
		{
			GameObject tutorialObject = null;
			if (boosterType == BoosterConstants.MainGameBoosterType.AXE){
				tutorialObject = GamePlayManager.Instance.GetBlockerHandler().GetTutorialBlocker(objectTutorialTag);
			} else {
				tutorialObject = TutorialUtils.GetTutorialTagObject(objectTutorialTag);
			}
			if (tutorialObject != null){
				Vector3 targetPos = tutorialObject.transform.position;
				// Raised 0.3 units so the hand sits just above the object.
				targetPos.y +=	0.3f;
				TutorialHandler.Instance.Hands.SetTarget(targetPos);
			}
		}
		
		/// <summary>
		/// Returns the button's world position with z 0, or Vector3.zero when there is no HUD
		/// screen; the hand itself is placed 0.45 units higher at z -1.
		/// </summary>
		public Vector3 AssignHandOnBoosterButton(BoosterConstants.MainGameBoosterType boosterType)
		{
			Vector3 resultPos = Vector3.zero;
			GameHudScreen hudScreen = GetHudScreen();
			if (hudScreen != null){
				string name = TutorialUtils.GetBoosterUIButtonName(boosterType);
				Vector3 screenPos = hudScreen.GetBoosterPos(name);
				Vector3 worldPos = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(screenPos);
				worldPos.z = -1f;
				
				resultPos = new Vector3(worldPos.x, worldPos.y, 0f);
				worldPos.y += 0.45f;
				TutorialHandler.Instance.Hands.SetTarget(worldPos);
			}
			return resultPos;
		}
		
		public void AssignHandOnBomb(TutorialEvent current)
		{
			// Area bomb is the fallback for any event other than line or color creation.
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
		}
		
		public void StartFliers()
		{
			Vector3 endPos = AssignHandOnBoosterButton(boosterType);
			// The flier runs only when both the boosterFlier child and the mascot exist; its end
			// point comes from AssignHandOnBoosterButton, which has already moved the hand there.
			Transform flierTransform = this.transform.FindChild("boosterFlier");
			Transform manTransform = TutorialHandler.Instance.Panel.GetMascotTransform();
			
			if (flierTransform != null && manTransform != null){
				BoosterFlier flier = flierTransform.gameObject.GetComponent<BoosterFlier>();
				
				Vector3 endWorldPos = endPos;
				endWorldPos.z = -2f;
				
				// The mascot is an NGUI element, so it goes to screen space and then to
				// tutorial-camera world space, with z matched to the end point's -2.
				Vector3 screenPos = CamUtils.NguiToScreenPosition(manTransform.gameObject);
				
				Vector3 worldPos = TutorialHandler.Instance.tutorialCamera.ScreenToWorldPoint(screenPos);
				worldPos.z = endWorldPos.z;
				
				Debug.Log("Mascot position: " + worldPos);
				
				flier.SetBoosterType((int)boosterType);
				flier.StartMoving(worldPos, endWorldPos, boosterAmount, 0.8f);
			}
		}
	}
}
