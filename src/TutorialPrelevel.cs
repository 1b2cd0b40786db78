/*
 * Drives the pre-level tutorials on the world map: it records which single tutorial type is
 * active, points a hand sprite at HUD buttons and stores completion flags in PlayerPrefs. OnEnable
 * registers the component as the shared instance and wires four broadcaster events through Setup,
 * and OnDisable removes them again. Start methods set the type and usually ask
 * TutorialPrelevelMascot to load a level-numbered mascot display. End methods clear the type, hide
 * the hand and save completion. Other code checks HasTutorial or IsNoTutorialOrIsAssignedTutorial
 * before acting, so a second tutorial is refused while one is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPrelevel : MonoBehaviour {
	public const bool DEBUG_TUTORIAL = false;
	public enum TutorialPreLevelState {
		INACTIVE,
		INTRO_ANIMATION,
		WAIT_BOOSTER_CLICK,
		WAIT_BOOSTER_ACTIVATION,
		ACTIVATED
	}
	public enum TutorialPreLevelType {
		NONE,
		AREABOMB,
		LINEBOMB,
		COLORBOMB,
		DRAGONSHOP,
		GOLDSTORE,
		STARTERPACKAGE,
		CHAPTERGATE2,
		LEVEL2PREVIEW,
		LEVEL3PREVIEW,
		QUESTBUTTON,
		QUEST_REDEEM_BUTTON,
	}
	public enum TutorialHandTarget {
		NONE,
		CHECKBUTTON,
		BOOSTERBUTTON,
		ACTIVATEBUTTON,
		PLAYBUTTON,
		GOLDSTOREBUTTON,
		GOLDSTORE_PRICE_BUTTON,
		DRAGONSHOP_BUTTON,
		DRAGONSHOP_BUY_BUTTON,
		CHAPTERGATE_UNLOCK_BUTTON,
		BUYTORCH_BUTTON,
		BUNDLE_BUTTON,
		CHAPTERGATE_SEARCH_BUTTON,
		LEVEL_BUTTON,
		QUEST_BUTTON,
		QUEST_REDEEM_BUTTON
	}

	/// <summary>
	/// Prefix for completion keys in PlayerPrefs, e.g. level 5 gives "tutorialprelevelCompleted_5"
	/// and "goldstore" gives "tutorialprelevelCompleted_goldstore"; the int and string overloads
	/// share this prefix.
	/// </summary>
	private const string TUTORIAL_COMPLETED = "tutorialprelevelCompleted_";
	public const string TUTORIAL_GOLDSTORE_NAME = "goldstore";
	public const string TUTORIAL_DRAGONSHOP_NAME = "dragonshop";
	public const string TUTORIAL_STARTERPACKAGE_NAME = "starterpackage";
	public const string TUTORIAL_CHAPTERGATE2 = "tutorialgate2";
	public const string TUTORIAL_LEVEL_2_PREVIEW = "level2preview";
	public const string TUTORIAL_LEVEL_3_PREVIEW = "level3preview";
	public const string TUTORIAL_QUEST_BUTTON = "questbuttontutorial";
	public const int CHAPTERGATE2_LEVEL = 10002;
	public const string TUTORIAL_PRE_BOOSTER_UNCHECK = "tutorialPreBoosterUncheck";

	[SerializeField] GameObject handObject;
	[SerializeField] CountdownTimer tutorialTimer;

	TutorialPreLevelType tutorialType =  TutorialPreLevelType.NONE;
	/// <summary>
	/// Per-tutorial integer values read through GetData; recreated empty on every OnEnable.
	/// </summary>
	Dictionary<string, int> tutorialData;

	TutorialPanel panel;
	string focusedBooster;
	bool isSetup = false;
	/// <summary>
	/// Which button the hand currently points at; UpdateHandOn and HideHand act only when their
	/// target matches this.
	/// </summary>
	TutorialHandTarget focusedTarget = TutorialHandTarget.NONE;

	static TutorialPrelevel instance = null;
	#region Instance Methods
	public static TutorialPrelevel Instance
	{
		get
		{
			// Only logs; callers get null until an instance has been enabled, because nothing here
			// creates one.
			if ( instance == null )
			{
				Debug.Log(" TUTORIAL PRELEVEL Prefab needed");
			}
			
			return instance;
		}
	}

	/// Determine if this can be used in this app/scene
	public static bool IsUseable
	{
		get
		{
			return Application.loadedLevelName == "LevelWorldMap";
		}
	}
	public bool IsSetup
	{
		get{return isSetup;}
	}

	TutorialPreLevelState state = TutorialPreLevelState.INACTIVE;
	public TutorialPreLevelState State
	{
		get { return state; }
		set { state = value; }
	}

	public TutorialPreLevelType TutorialType
	{
		get { return tutorialType; }
	}
	#endregion

	#region Utility

	
		/// <summary>
		/// Choosing AREABOMB also loads the mascot display registered for level 29; other types
		/// only change the field.
		/// </summary>
		public void SetTutorialType(TutorialPreLevelType tutorialType)
		{
			this.tutorialType = tutorialType;
			if (tutorialType ==  TutorialPreLevelType.AREABOMB)
			{
				TutorialPrelevelMascot.Instance.LoadMascot(29);
			}
		}
		
		public bool HasTutorial()
		{
			return tutorialType != TutorialPreLevelType.NONE;
		}
		
		/// <summary>
		/// A missing key and a stored 0 both return 0, so callers cannot tell them apart.
		/// </summary>
		public int GetData(string key)
		{
			if (tutorialData != null && tutorialData.ContainsKey(key))
			{
				return tutorialData[key];
			}
			return 0;
		}
	#endregion

	public void  OnEnable()
	{
		// Resets all state on every enable, so a re-enabled object starts with no tutorial,
		// INACTIVE state and empty data.
		tutorialType =  TutorialPreLevelType.NONE;

		instance = this;
		// isSetup must be cleared before Setup, otherwise the guard in Setup would skip
		// re-registering the observers that OnDisable removed.
		instance.isSetup = false;

		tutorialData = new Dictionary<string, int>();
		
		state = TutorialPreLevelState.INACTIVE;
		Setup(transform.parent);
	}
	
	void OnDisable() {
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PRELEVELGOLD_CHECKED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PRELEVELGOLD_TAKEN);
		
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_END);
	}
	
	void OnDestroy()
	{
		// Runs only if the chapter gate tutorial is active but unsaved and level 10002 is not
		// completed; then the controller's lotto is cleared.
		if(tutorialType == TutorialPreLevelType.CHAPTERGATE2 && IsTutorialCompleted(CHAPTERGATE2_LEVEL) == false)
		{	
			bool levelCompleted = LevelProgressionManager.Instance.IsLevelCompleted(CHAPTERGATE2_LEVEL);
			if(levelCompleted == false)
			{
				UserProgressHandler.GetInstance().Controller.ClearLotto();
			}
		}
	}

	void  Start()
	{
		// focusedTarget is still NONE here, so this deactivates the hand and resets its x scale to
		// 1.
		HideHand(TutorialHandTarget.NONE);
	}
	
	// Update is called once per frame
	void  Update()
	{
	}

	#region Animation
	public void Show()
	{
		gameObject.SetActive(true);
		handObject.SetActive(false);
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public void Setup(Transform parent)
	{
		if (IsSetup)
		{
			return;
		}

		// Setup is called with the current parent, so this keeps the parent and resets local
		// position and scale relative to it.
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		isSetup = true;

		// These four observers pair with the removals in OnDisable; a repeat call is blocked by
		// the isSetup guard until the next OnEnable.
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELGOLD_CHECKED,FreeGoldDialogClicked);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELGOLD_TAKEN, FreeGoldTaken);
		
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP,BoosterInShopClicked);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_END, BoosterConfirmationEnd);
	}

	#region BoosterPanel
	public void FocusOnBooster(string boosterName)
	{
		focusedBooster = boosterName;

	}
	public bool IsFocusedOnBooster(string boosterName)
	{
		return focusedBooster == boosterName;
	}

	#endregion

	public void ShowHandOn (GameObject target, TutorialHandTarget handtarget = TutorialHandTarget.NONE) {
		Vector3 pos = target.transform.position;
		ShowHandOn(pos,handtarget,false);
	}

	public void ShowHandOn (Vector3 pos, TutorialHandTarget handtarget = TutorialHandTarget.NONE, bool flip = false) {
		if (handObject != null)
		{
			if (handtarget == TutorialHandTarget.ACTIVATEBUTTON)
			{
				// The ACTIVATEBUTTON target gets the hand shifted down by 0.15 world units; every
				// other target uses the position as given.
				pos.y -= .15f;
			}
			handObject.transform.position = pos;
			handObject.SetActive(true);
			focusedTarget = handtarget;
			if (flip)
			{
				Vector3 scale = handObject.transform.localScale;
				// Sets x scale to -1 outright rather than negating it; HideHand sets it back to 1.
				scale.x = -1;
				handObject.transform.localScale = scale;
			}
			
			string layerMask = ViewHandler.GetActiveViewLayerMask();
			// Moves this object to the layer named by the active view so it renders with that
			// view.
			gameObject.layer = LayerMask.NameToLayer(layerMask);
		}
	}

	public void UpdateHandOn (Vector3 pos, TutorialHandTarget handtarget = TutorialHandTarget.NONE) {
		if (handObject != null)
		{
			if (focusedTarget == handtarget)
			{
				handObject.transform.position = pos;
			}
		}
	}

	public void HideHand (TutorialHandTarget handtarget = TutorialHandTarget.NONE) {
		if (handObject != null)
		{
			// Returns early in effect only for the hide; the x scale is reset to 1 whatever the
			// target.
			if (focusedTarget == handtarget)   // Do not hide hand if it is not focused on the target sent in function
			{
				handObject.SetActive(false);
				focusedTarget = TutorialHandTarget.NONE;

			}
			Vector3 scale = handObject.transform.localScale;
			scale.x = 1;
			handObject.transform.localScale = scale;
		}

		// Hiding the dragon shop hand while the DRAGONSHOP tutorial is active ends that tutorial,
		// which exits the mascot and saves completion under 16.
		if (handtarget == TutorialHandTarget.DRAGONSHOP_BUTTON)
		{
			if (tutorialType == TutorialPreLevelType.DRAGONSHOP)
			{
				EndDragonShopTutorial();
			}
		}

	}

	/// <summary>
	/// Unlike HideHand, ignores focusedTarget and leaves focusedTarget and the scale as they are.
	/// </summary>
	public void ForceHideHand()
	{
		if (handObject != null)
		{
			handObject.SetActive(false);
		}
	}
	public bool IsHandActive
	{
		get
		{
			if (handObject != null)
			{
				return handObject.activeInHierarchy;
			}
			return false;
		}
	}

	public bool IsNoTutorialOrIsAssignedTutorial(TutorialPreLevelType tutorialType)
	{
		// True when idle or when the caller's type is already the active one, so a start request
		// is refused only while another tutorial runs.
		if (this.tutorialType == TutorialPreLevelType.NONE || this.tutorialType == tutorialType)
		{
			return true;
		}
		return false;
	}

	public void ForceStopBoosterTutorials()
	{
		Debug.LogError("ForceStopBoosterTutorials called");
		SetTutorialType(TutorialPreLevelType.NONE);
	}

	#endregion
	public void FreeGoldDialogClicked(Parameters goldParams)
	{
		// Reached from the TUTORIAL_PRELEVELGOLD_CHECKED event; a missing "freeGoldReceived" extra
		// counts as 0.
		int freeGold = goldParams.GetIntExtra("freeGoldReceived", 0);
		Debug.Log("FreeGoldDialogClicked " + freeGold);
		if ( freeGold > 0)
		{
			Transform goldMeter = null;
			Vector3 offset = Vector3.zero;
			
			Transform prelevelContainer = transform.parent;
			// Looks up LevelSelectHUDPanel/TopRightAnchor/GoldContainer under this object's
			// parent; any missing step leaves goldMeter null and no hand is shown.
			Transform levelPanel = prelevelContainer.FindChild("LevelSelectHUDPanel");
			if (levelPanel != null)
			{
				offset += levelPanel.localPosition;
				
				Transform anchor = levelPanel.FindChild("TopRightAnchor");
				if (anchor != null)
				{
					offset += anchor.localPosition;
					goldMeter = anchor.FindChild("GoldContainer");
				}
			}
			if (goldMeter != null)
			{
				// The accumulated local offset is replaced by the container's world position,
				// nudged 0.03 right and up.
				offset = goldMeter.position;
				offset.x += 0.03f;
				offset.y += 0.03f;
				ShowHandOn(offset, TutorialHandTarget.GOLDSTOREBUTTON);
			}
		}
		// The amount is stored even when it is 0 or no hand was shown.
		string key = "boosterFreeGold";
		if (tutorialData.ContainsKey(key))
		{
			tutorialData[key] = freeGold;
		}
		else
		{
			tutorialData.Add(key, freeGold);
		}
	}

	public void PointToDragonShop()
	{
		Transform goldMeter = null;
		
		Transform prelevelContainer = transform.parent;
		Transform levelPanel = prelevelContainer.FindChild("LevelSelectHUDPanel");
		if (levelPanel != null)
		{
			// Looks for LevelSelectHUDPanel/TopCenterAnchor/ShopContainer under the parent.
			Transform anchor = levelPanel.FindChild("TopCenterAnchor");
			if (anchor != null)
			{
				Transform dragonShopContainer = anchor.FindChild("ShopContainer");
				if (dragonShopContainer != null)
				{
					goldMeter = dragonShopContainer;
				}
			}
		}
		if (goldMeter != null)
		{
			Vector3 offset = goldMeter.position;
			offset.x -= 0.03f;
			offset.y += 0.03f;
			// Places the hand on the container itself, mirrored, with DRAGONSHOP_BUTTON as the
			// focused target.
			ShowHandOn(goldMeter.position, TutorialHandTarget.DRAGONSHOP_BUTTON, true);
		}
		else
		{
			// Without the shop button the tutorial still ends, after 4 seconds.
			Invoke("EndDragonShopTutorial", 4f);
		}
	}
	
	public void EndDragonShopTutorial()
	{
		TutorialPrelevelMascot.Instance.ExitMascot();

		// 16 is the same number StartDragonStoreTutorial passes to LoadMascot.
		SaveCompletedTutorial(16);
	}

	public void BoosterInShopClicked()
	{
		// The shop event is ignored unless some tutorial type is set.
		if(HasTutorial() == false)
		{
			return;
		}
		
		Debug.Log("BoosterInShopClicked");
		HideHand(TutorialHandTarget.DRAGONSHOP_BUY_BUTTON);
		CreateBoosterDialog();
	}

	public void CreateBoosterDialog()
	{
		UnlockBoosterDialog dialog = UnlockBoosterDialog.Create();
		// Only the three bomb types set a display; for other types the dialog is created without
		// one.
		if (TutorialType == TutorialPreLevelType.AREABOMB)
		{
			dialog.SetDisplay(BoosterConstants.PreLevelBoosterType.AREA_BOMB);
		}
		else if (TutorialType == TutorialPreLevelType.LINEBOMB)
		{
			dialog.SetDisplay(BoosterConstants.PreLevelBoosterType.LINE_BOMB);
		}
		else if (TutorialType == TutorialPreLevelType.COLORBOMB)
		{
			dialog.SetDisplay(BoosterConstants.PreLevelBoosterType.COLOR_BOMB);
		}
	}

	public void BoosterConfirmationEnd()
	{
		// Runs on TUTORIAL_PRELEVELBOOSTER_END and clears the type without saving any completion
		// flag.
		SetTutorialType(TutorialPreLevelType.NONE);
		ForceHideHand();
	}
	public void EndPrelevelBoosterTutorial()
	{
		// Saves completion under the current level number, advances the mascot one step and sets
		// the TUTORIAL_PRE_BOOSTER_UNCHECK flag to 1 in PersistentStorage.
		State = TutorialPreLevelState.ACTIVATED;
		
		int level = LevelProgressionManager.Instance.GetCurrentLevel();
		SaveCompletedTutorial(level);
		TutorialPrelevelMascot.Instance.NextAction();
		PersistentStorage.SetInt(TUTORIAL_PRE_BOOSTER_UNCHECK,1);
	}

	#region Save
	public bool IsTutorialCompleted(int tutoriallevel)
	{
		// Anything other than a stored 1, including an absent key, counts as not completed.
		bool completed = PlayerPrefs.GetInt(TUTORIAL_COMPLETED + tutoriallevel, 0) == 1;
		return completed;
	}

	public bool IsTutorialCompleted(string tutorialName)
	{
		bool completed = PlayerPrefs.GetInt(TUTORIAL_COMPLETED + tutorialName, 0) == 1;
		return completed;
	}
	public void SaveCompletedTutorial(int tutoriallevel)
	{
		PlayerPrefs.SetInt(TUTORIAL_COMPLETED + tutoriallevel, 1);
	}

	public void SaveCompletedTutorial(string tutorialName)
	{
		PlayerPrefs.SetInt(TUTORIAL_COMPLETED + tutorialName, 1);
	}
	#endregion
	public void StartDragonStoreTutorial()
	{
		tutorialType =  TutorialPreLevelType.DRAGONSHOP;
		// Loads the mascot for 16 and has PointToDragonShop run once the mascot's entry finishes.
		TutorialPrelevelMascot.Instance.LoadMascot(16);
		TutorialPrelevelMascot.Instance.SetMascotEntryAction(PointToDragonShop);
	}
	public void StartGoldStoreTutorial(int goldRewarded)
	{
		Debug.Log("StartGoldStoreTutorial()");
		// Refuses while any tutorial is active or once the gold store tutorial has been saved;
		// otherwise records the reward under "boosterFreeGold".
		if(HasTutorial())
		{
			Debug.Log("Another tutorial is active: " + TutorialType);
			return;
		}

		if(IsTutorialCompleted(TUTORIAL_GOLDSTORE_NAME))
		{
			Debug.Log("goldstore is completed.");
			return;
		}
		
		SetTutorialType(TutorialPreLevelType.GOLDSTORE);	
		string key = "boosterFreeGold";

		if (tutorialData.ContainsKey(key))
		{
			tutorialData[key] = goldRewarded;
		}
		else
		{
			tutorialData.Add(key,goldRewarded);
		}
	}
	
	public void PointToGoldStore()
	{
		Transform goldMeter = null;
		
		Transform prelevelContainer = transform.parent;
		Transform levelPanel = prelevelContainer.FindChild("LevelSelectHUDPanel");
		if (levelPanel != null)
		{
			Transform anchor = levelPanel.FindChild("TopRightAnchor");
			if (anchor != null)
			{
				Transform goldContainer = anchor.FindChild("GoldContainer");
				if (goldContainer != null)
				{
					goldMeter = goldContainer;
				}
			}
		}
		if (goldMeter != null)
		{
			Vector3 offset = goldMeter.position;
			offset.y += 0.03f;
			// Points at the gold container's world position with GOLDSTOREBUTTON as target;
			// nothing happens if the container is missing.
			ShowHandOn(goldMeter.position, TutorialHandTarget.GOLDSTOREBUTTON);
		}
	}

	public void FreeGoldTaken()
	{
		// Only logs, and only while a tutorial is active.
		if(HasTutorial() == false)
		{
			return;
		}
		
		Debug.Log("FreeGoldTaken");
	}

	public void StartPackageTutorial()
	{
		// Sets the type and posts TUTORIAL_STARTERPACKAGE_START only if the starter package
		// tutorial has not been saved; there is no check for another active tutorial.
		if(IsTutorialCompleted(TUTORIAL_STARTERPACKAGE_NAME) == false)
		{
			Debug.Log("StartPackageTutorial");
			SetTutorialType(TutorialPreLevelType.STARTERPACKAGE);
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_STARTERPACKAGE_START);
		}
	}

	public bool StartChapterGate2Tutorial()
	{
		// Returns whether the tutorial was started, so callers can fall back when it was already
		// saved.
		if(IsTutorialCompleted(CHAPTERGATE2_LEVEL))
		{
			return false;
		}
		
		SetTutorialType(TutorialPreLevelType.CHAPTERGATE2);
		TutorialPrelevelMascot.Instance.LoadMascot(CHAPTERGATE2_LEVEL);
		
		return true;
	}

	public void EndChapterGate2Tutorial()
	{
		// Advances the mascot before exiting it, then clears the type and hand and saves
		// completion under 10002.
		TutorialPrelevelMascot.Instance.NextAction();
		TutorialPrelevelMascot.Instance.ExitMascot();
		SetTutorialType(TutorialPreLevelType.NONE);
		ForceHideHand();
		
		SaveCompletedTutorial(CHAPTERGATE2_LEVEL);
		
	}
	
	public void EndLevelTwoPreviewTutorial ( )
	{
		TutorialPrelevelMascot.Instance.ExitMascot();
		SetTutorialType(TutorialPreLevelType.NONE);
		ForceHideHand();
		// Completion is saved under level 2, not under the TUTORIAL_LEVEL_2_PREVIEW name.
		SaveCompletedTutorial(2);		
	}

}
