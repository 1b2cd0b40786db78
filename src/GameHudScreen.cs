/*
 * Drives the in-game HUD. Start subscribes handlers to broadcaster events and OnDestroy
 * unsubscribes them by event name; the handlers update the move or time counter, the booster
 * buttons, the hint popup, the tutorial flags and the show/hide animations. SetupGameHud decides
 * whether the limit is time-based. When it is, Update rewrites the counter every frame from
 * GameRules and OnMoveCountChanged stops writing it. Tutorial events set flags that suppress move
 * updates, block pausing and hide the screen when it is next enabled. The pause button, the back
 * button and the app going to background all reach OnPauseButtonClicked and share its guard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using FenvoVan;
using System;


public class GameHudScreen : View {
	[SerializeField] private UILabel gameLimitLabel;
	[SerializeField] private LocalizedLabel gameLimitNameLabel;

	[SerializeField] private GameObject limitsUIobj;
	[SerializeField] private GameObject boostersUIobj;
	[SerializeField] private ObjectiveViewHandler objectiveViewHandler;

	[SerializeField] private BoosterHintScreen boosterHints;

	[SerializeField] private List<GameBoosterButton> boosterButtons;

	[SerializeField] private GameObject shakeButton;
	[SerializeField] private GameObject[] topHudItems;

	[SerializeField] private UIButton hudAddButton;
	[SerializeField] private Animation addButtonAnimation;
	[SerializeField] private UIGrid moveGrid;

	[SerializeField] private Transform baseParent;
	
	/// <summary>
	/// Fetched in Start from this GameObject; PlayShowAnimation and PlayHideAnimation both play
	/// states on it.
	/// </summary>
	private Animator gameHudAnimator;
	
	/// <summary>
	/// Found by tag in Start; MakeTopHUDPersistent moves the top HUD items under it.
	/// </summary>
	private GameObject temporaryPanel;

	public static string PLAYER_SCORE_KEY = "PLAYER_SCORE_KEY";
	public static string MOVE_COUNT_KEY = "MOVE_COUNT_KEY";
	public static string GAMELIMIT_COUNT_KEY = "GAMELIMIT_COUNT_KEY";
	public static string GAMELIMIT_NAME_KEY = "GAMELIMIT_NAME_COUNT_KEY";
	public static string PAUSE_KEY = "PAUSE_KEY";

	/// <summary>
	/// Set by SetupGameHud when the limit name marks a time limit. While true, Update writes the
	/// remaining time each frame and OnMoveCountChanged ignores move counts.
	/// </summary>
	private bool timeUpdateNeeded = false;
	private bool tutorialIgnoreMoves = false;

	private bool tutorialHideUI = false; //when true, this screen will be hidden next time it becomes active and will be disabled during the next show
	private bool tutorialActive = false;

	/// <summary>
	/// Only GameplayFinished sets this and nothing in this class clears it, so pausing from this
	/// HUD stays blocked for the rest of this screen's life.
	/// </summary>
	private bool hudInputDisabled = false;

	/// <summary>
	/// Records that HideBoosters moved the booster container down 500 units, so ShowBoosters knows
	/// to move it back.
	/// </summary>
	private bool boostersHiddenForTutorial = false;

	/// <summary>
	/// Indices into boosterButtons; the order of the serialized list must match them.
	/// </summary>
	private const int AXE_BOOSTER_INDEX_KEY = 0;
	private const int WHIRLWIND_BOOSTER_INDEX_KEY = 1;
	private const int LIMESTONE_BOOSTER_INDEX_KEY = 2;
	private const int MAGICDUST_BOOSTER_INDEX_KEY = 3;

	private static Dictionary<string, int> ui;

	public static string OBJECTIVE_STATUS_KEY = "OBJECTIVE_STATUS";
	public static string OBJECTIVE_OBJECT_KEY = "OBJECTIVE_OBJECT_KEY";
	public static string OBJECTIVE_BUNDLE_KEY = "OBJECTIVE_BUNDLE_KEY";
	public static string OBJECTIVE_TYPE_KEY = "OBJECTIVE_TYPE_KEY";

	void Awake() {

	}

	void Start () {

		EventBroadcaster.Instance.AddObserver( EventNames.UI_SETUP_GAMEHUD, SetupGameHud );
		EventBroadcaster.Instance.AddObserver( EventNames.ON_MOVES_COUNT_CHANGED_HUDUPDATE, OnMoveCountChanged );

		EventBroadcaster.Instance.AddObserver( EventNames.UI_HIDE_GAMELIMITS, HideLimits );
		EventBroadcaster.Instance.AddObserver( EventNames.UI_HIDE_GAMEBOOSTERS, HideBoosters );
		EventBroadcaster.Instance.AddObserver( EventNames.UI_SHOW_GAMEBOOSTERS, ShowBoosters );
		EventBroadcaster.Instance.AddObserver( EventNames.INGAME_BOOSTER_HUD_UPDATE, UpdateGameBoosterView);
		EventBroadcaster.Instance.AddObserver( EventNames.TUTORIAL_MOVE_IGNORE, IgnoreMoves);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_MOVE_START, StartMoves);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_HIDEHUD, HideForTutorials);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_FINISHED, SetTutorialFinished);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_STARTED, SetTutorialStarted);

		EventBroadcaster.Instance.AddObserver(EventNames.ON_GAMPLAY_FINISHED, GameplayFinished);

		EventBroadcaster.Instance.AddObserver(EventNames.UI_ON_ENABLE_GAMEHUD_OPTIONS, EnableAdditionalHudButtons);

		EventBroadcaster.Instance.AddObserver(EventNames.UI_ON_DISABLE_ADD_MOVES_ON_SHUFFLE, DisableAddButtonOnShuffle);

		EventBroadcaster.Instance.AddObserver(EventNames.BOOSTER_SHOW_HINT, ShowBoosterHint);
		EventBroadcaster.Instance.AddObserver(EventNames.BOOSTER_HIDE_HINT, HideBoosterHint);

		EventBroadcaster.Instance.AddObserver(EventNames.GAME_HUD_SHOW, PlayShowAnimation);
		EventBroadcaster.Instance.AddObserver(EventNames.GAME_HUD_HIDE, PlayHideAnimation);
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_PAUSE, ResetBoosterButtons);

		// Seeds the counter with 0 through the normal handler. Since 0 <= 5, this also starts the
		// add-button animation; SetupGameHud later overwrites both.
		Parameters parameters = new Parameters();
		parameters.PutExtra(MOVE_COUNT_KEY, 0);
		OnMoveCountChanged(parameters);

		// The boss level gets its own looping background track.
		bool isBossLevelReached = LevelProgressionManager.Instance.IsInBossLevel(); 
		if(isBossLevelReached) {
			SoundManager.Instance.PlayBGM("bgm_boss", true);
		} else {
			SoundManager.Instance.PlayBGM("bgm_ingame", true);
		}

		bool musicStatus = UserSettings.Instance.IsMusicOn();
		bool sfxStatus = UserSettings.Instance.IsSoundEffectsOn();

		// Volumes are only raised to 1 for enabled settings; a disabled setting leaves the current
		// volume untouched.
		if(musicStatus) {
			SoundManager.Instance.BGMVolume = 1;
		}
		if(sfxStatus) {
			SoundManager.Instance.SFXVolume = 1;
		}
		temporaryPanel = GameObject.FindWithTag("TemporaryPanel");

        // Registers this HUD's GameObject with the tutorial handler.
        LandaRen.TutorialHandler.Instance.gameHudScreenObject = this.gameObject;

		//force disable my buttons by default. only override once in game state
		hudAddButton.isEnabled = false;

		// Nothing assigns the animator before this point, so the show/hide handlers rely on Start
		// having run.
		gameHudAnimator = GetComponent<Animator>();
	}

	/// <summary>
	/// Unregisters by event name each event that Start subscribed to, so the broadcaster stops
	/// calling into a destroyed screen.
	/// </summary>
	void OnDestroy() {
		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_SETUP_GAMEHUD );
		EventBroadcaster.Instance.RemoveObserver( EventNames.ON_MOVES_COUNT_CHANGED_HUDUPDATE );
		EventBroadcaster.Instance.RemoveObserver( EventNames.ON_REPORT_GAME_OVER );
		
		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_HIDE_GAMELIMITS );
		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_HIDE_GAMEBOOSTERS );
		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_SHOW_GAMEBOOSTERS );
		EventBroadcaster.Instance.RemoveObserver( EventNames.INGAME_BOOSTER_HUD_UPDATE);
		EventBroadcaster.Instance.RemoveObserver( EventNames.TUTORIAL_MOVE_IGNORE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_MOVE_START);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_FINISHED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_STARTED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_HIDEHUD);

		EventBroadcaster.Instance.RemoveObserver( EventNames.ON_GAMPLAY_FINISHED);

		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_ON_ENABLE_GAMEHUD_OPTIONS);
		EventBroadcaster.Instance.RemoveObserver( EventNames.UI_ON_DISABLE_ADD_MOVES_ON_SHUFFLE);
		EventBroadcaster.Instance.RemoveObserver( EventNames.BOOSTER_SHOW_HINT);
		EventBroadcaster.Instance.RemoveObserver( EventNames.BOOSTER_HIDE_HINT);
		EventBroadcaster.Instance.RemoveObserver( EventNames.GAME_HUD_SHOW);
		EventBroadcaster.Instance.RemoveObserver( EventNames.GAME_HUD_HIDE);
		EventBroadcaster.Instance.RemoveObserver( EventNames.INGAME_BOOSTER_PAUSE);
	}

	void OnEnable() {
		// Applies a pending tutorial hide (set by HideForTutorials) as soon as the view is
		// re-enabled.
		if(tutorialHideUI) {
			Debug.Log ("Hiding game panel - tutorialHideUI");
			Hide();
		}
	}

	void OnDisable() {

	}

    void Update()
    {
        if (timeUpdateNeeded)
        {
            // The cast truncates the fraction, so 12.8 seconds left shows as "12".
            int timeLeft = (int)GameRules.Instance.GetLimits().TimeLeft;

            gameLimitLabel.text = timeLeft.ToString();
        }
    }


	public override void OnBackButtonPressed() {
		OnPauseButtonClicked();
	}

	void PlayShowAnimation() {

		SetVisibility(true);
		gameHudAnimator.Play( "GameHudEnterAnimation" );
	}

	void PlayHideAnimation() {
		// Visibility is also forced on here, so the hide animation plays on a visible HUD.
		SetVisibility(true);

		gameHudAnimator.Play( "GameHudAnimation" );
	}

	void EnableAdditionalHudButtons() {
		hudAddButton.isEnabled = true;
	}

	/// <summary>
	/// The add button stays off for 1.75 seconds after a shuffle, then EnableAddHudButtonDelay
	/// turns it back on.
	/// </summary>
	void DisableAddButtonOnShuffle() {
		//delay the enabling for just a couple
		hudAddButton.isEnabled = false;
		// The coroutine runs on GamePlayManager rather than on this view, so it keeps running even
		// if this HUD object is deactivated meanwhile.
		GamePlayManager.Instance.StartCoroutine( EnableAddHudButtonDelay() );
	}

	IEnumerator EnableAddHudButtonDelay() {
		yield return new WaitForSeconds(1.75f);

		EnableAdditionalHudButtons();
	}

	/// <summary>
	/// Moves the top HUD items under the tagged temporary panel and hides the add button.
	/// ResetTopHudLayering undoes both.
	/// </summary>
	public void MakeTopHUDPersistent() {
		foreach (GameObject topItem in topHudItems) {
			topItem.transform.parent = temporaryPanel.transform;
		}
		// Toggling the panel off and on runs OnDisable/OnEnable on the moved children, so they
		// pick up their new parent panel.
		temporaryPanel.SetActive(false);
		temporaryPanel.SetActive(true);

		SetOutOfMoveButtonActive(false);
	}

	public void ResetTopHudLayering() {
		foreach (GameObject topItem in topHudItems) {
			topItem.transform.parent = baseParent;
		}

		// Same off/on toggle as MakeTopHUDPersistent, so the items re-attach under baseParent.
		baseParent.gameObject.SetActive(false);
		baseParent.gameObject.SetActive(true);

		SetOutOfMoveButtonActive(true);
	}

	public void SetOutOfMoveButtonActive(bool isActive) {
		hudAddButton.gameObject.SetActive(isActive);
		// Asks the grid to lay out again, so the remaining move widgets close or open the space
		// the button uses.
		moveGrid.repositionNow = true;
	}

	public UIButton GetHudAddButton() {
		return hudAddButton;
	}

	public UIButton GetBoosterButton(int boosterIdx) {
		// boosterIdx follows the *_BOOSTER_INDEX_KEY order; an index outside the list throws.
		return boosterButtons[boosterIdx].GetComponent<UIButton>();
	}
	
	public void OnPauseButtonClicked() {
		// Checks the local tutorial flag and the gameplay-finished flag. When either is set,
		// nothing plays, pauses or gets posted.
		if( tutorialActive || hudInputDisabled){ //cannot pause during tutorial!
			return;
		}


		SoundManager.Instance.PlaySFX("button");
		// Pauses the game first, then posts INGAME_PAUSE_TRIGGERED with PAUSE_KEY true for
		// listeners to open the pause UI.
		GamePauseHandler.Instance.SetPauseGame(true);

		Parameters triggerParameters = new Parameters();
		triggerParameters.PutExtra(PAUSE_KEY, true);
		EventBroadcaster.Instance.PostEvent( EventNames.INGAME_PAUSE_TRIGGERED, triggerParameters );
	}

	public void ResetBoosterButtons() {
		for (int i = 0; i < boosterButtons.Count; ++i) {
			// Clears the triggered state on every booster button, then closes the hint.
			// HideBoosterHint ignores its argument, so null is fine.
			boosterButtons[i].TurnOfTriggered();
		}

		HideBoosterHint( null );
	}

	void OnApplicationPause(bool pauseState) {
		// Only going to background pauses; resuming does nothing here.
		if(pauseState) {
			OnPauseButtonClicked();
		}
	}
	
	public void OnMoveCountChanged(Parameters parameters) {
		// Skipped for time-limited levels and while a tutorial has IgnoreMoves in effect. Counts
		// sent during that time are dropped, not queued.
		if(!timeUpdateNeeded && !tutorialIgnoreMoves) {
			int moveCount = parameters.GetIntExtra(MOVE_COUNT_KEY, 0);
			gameLimitLabel.text = moveCount.ToString();

			// Threshold of 5: a count of 5 plays the add-button animation and 6 stops it.
			if(moveCount <= 5) {
				addButtonAnimation.Play();
			} else {
				addButtonAnimation.Stop();
			}
		}
	}
	
	/// <summary>
	/// Reads the limit count and name from the setup event, with 0 and "MOVES" as defaults, then
	/// formats the limit and objective views.
	/// </summary>
	public void SetupGameHud(Parameters parameters) {
		int gameLimitsCount = parameters.GetIntExtra(GAMELIMIT_COUNT_KEY, 0);
		string gameLimitNameLabel = parameters.GetStringExtra(GAMELIMIT_NAME_KEY, "MOVES");
		gameLimitLabel.text = gameLimitsCount.ToString();

		if(gameLimitsCount <= 5) {
			addButtonAnimation.Play();
		} else {
			addButtonAnimation.Stop();
		}

		// The local string shadows the field of the same name, hence the explicit this.
		this.gameLimitNameLabel.FormatText(gameLimitNameLabel);

		objectiveViewHandler.FormatObjectivesView();

		// The match ignores case because the name is upper-cased first; for example
		// "game_time_string" turns time mode on.
		timeUpdateNeeded = (gameLimitNameLabel.ToUpper().Contains("GAME_TIME_STRING"));
	}

	public void OnAddMovesButtonClicked() {
		// Asks the tutorial handler directly instead of using the local tutorialActive flag.
		if( LandaRen.TutorialHandler.Instance.IsTutorialActive() ){
			return;	
		}

		SoundManager.Instance.PlaySFX("button");

		if(!GamePlayManager.Instance.StateMachine.InInGameState()) {
			Debug.Log ("Cannot add moves when not in Ingame State");
			return;
		}
				
		ViewHandler.Instance.Show("OutOfMovesPanel");

		// The cast assumes that Show made the out-of-moves panel the active view.
		OutOfMovesScreen outOfMovesPanel = (OutOfMovesScreen)ViewHandler.Instance.GetActiveView();
		outOfMovesPanel.SetToAddPanel( GameRules.Instance.GetLimits().LimitsName );
		outOfMovesPanel.HideSunDial();

		AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.MoreMove.ToString());
	}

	public void HideLimits() {
		Debug.Log ("HideLimits()");
		// Falls back to finding TopRightAnchor/LeftPartContainer by name when the field was not
		// assigned in the inspector, and caches the result.
		if( limitsUIobj == null ){
			Transform topLAnchor = this.transform.FindChild("TopRightAnchor");
			if( topLAnchor != null ){
				Transform leftPartContainer = topLAnchor.FindChild("LeftPartContainer");
				if( leftPartContainer != null ){
					limitsUIobj = leftPartContainer.gameObject;
				}
			}
		}

		if( limitsUIobj != null ){
			limitsUIobj.SetActive( false );
			// Deactivates the object and also shifts it up 500 units; each call shifts it again.
			Vector3 pos = limitsUIobj.transform.position;
			pos.y += 500f;
			limitsUIobj.transform.position = pos;
		}
	}

	public void HideBoosters() {
		Debug.Log ("HideBoosters");
		// Same lazy lookup as HideLimits, using BottomCenterAnchor/NewBoosterContainer.
		if( boostersUIobj == null ){
			Transform anchor = this.transform.FindChild("BottomCenterAnchor");
			if( anchor != null ){
				Transform boosterCont = anchor.FindChild("NewBoosterContainer");
				if( boosterCont != null ){
					boostersUIobj = boosterCont.gameObject;
				}
			}
		}

		if( boostersUIobj != null ){
			boostersUIobj.SetActive(false);
			Vector3 pos = boostersUIobj.transform.position;
			// Each call moves the container down 500 and sets the flag that ShowBoosters uses to
			// move it back once.
			pos.y -= 500f;
			boostersUIobj.transform.position = pos;
			boostersHiddenForTutorial = true;
		}
	}


	public void ShowBoosters() {
		// Same lazy lookup of the booster container as HideBoosters.
		if( boostersUIobj == null ){
			Transform anchor = this.transform.FindChild("BottomCenterAnchor");
			if( anchor != null ){
				Transform boosterCont = anchor.FindChild("NewBoosterContainer");
				if( boosterCont != null ){
					boostersUIobj = boosterCont.gameObject;
				}
			}
		}

		if( boostersUIobj != null ){
			boostersUIobj.SetActive(true);
			// The flag is cleared after moving back, so the 500 units are only added once per hide.
			if( boostersHiddenForTutorial ){
				Vector3 pos = boostersUIobj.transform.position;
				pos.y += 500f;
				boostersUIobj.transform.position = pos;
				boostersHiddenForTutorial = false;
			}
		}
	}

	public Vector3 GetShakeButtonPos() {
		// Converts the button's NGUI position to screen coordinates.
		Vector3 screenPos = CamUtils.NguiToScreenPosition(shakeButton);
		return screenPos;
	}

	public Vector3 GetBoosterPos( string objName ){
		// Stays Vector3.zero when BottomCenterAnchor cannot be found; otherwise holds the named
		// child's screen position.
		Vector3 screenPos = Vector3.zero;
		if( boostersUIobj == null ){
			Transform anchor = this.transform.FindChild("BottomCenterAnchor");
			if( anchor != null ){
				boostersUIobj = anchor.FindChild("NewBoosterContainer").gameObject;
			}
		}

		if( boostersUIobj != null ){
			Transform obj = boostersUIobj.transform.FindChild(objName);
			screenPos = CamUtils.NguiToScreenPosition(obj.gameObject);
		}
		return screenPos;
	}

	public void UpdateGameBoosterView( Parameters parameter ){
		// Missing keys default to an empty name and not triggered, which takes the else branch and
		// shows all buttons.
		string boosterName = parameter.GetStringExtra("boosterName", string.Empty);
		bool triggered = parameter.GetBoolExtra("isTriggered", false);

		// When a booster is triggered, every button is hidden and only the matching one is
		// re-enabled with its second flag set. For example "InGameBoosterWhirlwind" re-enables
		// index 1. An unknown name leaves every button hidden.
		if( triggered ){
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_FORCESTOP);
			switch( boosterName ){
			case "InGameBoosterDestroyObstacle":
				HideAllBoosterButton();
				boosterButtons[AXE_BOOSTER_INDEX_KEY].SetActiveButton(true, true);	
				break;

			case "InGameBoosterWhirlwind":
				HideAllBoosterButton();
				boosterButtons[WHIRLWIND_BOOSTER_INDEX_KEY].SetActiveButton(true, true);	
				break;

			case "InGameBoosterLimestone":
				HideAllBoosterButton();
				boosterButtons[LIMESTONE_BOOSTER_INDEX_KEY].SetActiveButton(true, true);		
				break;

			case "InGameBoosterMagicdust":
				HideAllBoosterButton();
				boosterButtons[MAGICDUST_BOOSTER_INDEX_KEY].SetActiveButton(true, true);		
				break;
			}

		} else {
			// When a booster ends or is cancelled, all buttons come back without the second flag,
			// and a reset event is posted.
			ShowAllBoosterButton();
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_FORCERESET);
		}
	}

	public void HideAllBoosterButton() {
		for (int i = 0; i < boosterButtons.Count; ++i ) {
			boosterButtons[i].SetActiveButton(false, false);
		}
	}

	public void ShowAllBoosterButton() {
		for (int i = 0; i < boosterButtons.Count; ++i ) {
			boosterButtons[i].SetActiveButton(true, false);
		}
	}

	public void GameplayFinished() {
		// Blocks OnPauseButtonClicked from here on.
		hudInputDisabled = true;
	}

	public Vector3 GetLimitsPos(){
		Vector3 screenPos = Vector3.zero;
		// Returns Vector3.zero when TopRightAnchor is missing.
		Transform topLAnchor = this.transform.FindChild("TopRightAnchor");
		if( topLAnchor != null ){
			Transform obj = topLAnchor.FindChild("LeftPartContainer");
			screenPos = CamUtils.NguiToScreenPosition(obj.gameObject);
		}
		return screenPos;
	}
	
	public Vector3 GetLifeBarPos(){
		Vector3 screenPos = Vector3.zero;
		// Walks TopCenterAnchor/ObjectivesContainer/BossContainer; returns Vector3.zero only when
		// the first anchor is missing.
		Transform topLAnchor = this.transform.FindChild("TopCenterAnchor");
		if( topLAnchor != null ){
			Transform obj = topLAnchor.FindChild("ObjectivesContainer");
			Transform BossContainer = obj.FindChild("BossContainer");
			screenPos = CamUtils.NguiToScreenPosition(BossContainer.gameObject);
		}
		return screenPos;
	}

	public List<UIObjectiveSubView> GetGoalsInTray(){
		List<UIObjectiveSubView> subviews = new List<UIObjectiveSubView>();
		Transform topCenterAnchor = this.transform.FindChild("TopCenterAnchor");
		if( topCenterAnchor != null ){
			Transform objectiveContainer = topCenterAnchor.FindChild("ObjectivesContainer");

			Transform collectContainer = objectiveContainer.FindChild("CollectContainer");
			// Adds one entry per CollectContainer child, in child order. A child without
			// UIObjectiveSubView adds null, because GetComponent returns null.
			for( int i = 0 ; i < collectContainer.childCount ; ++i ){
				UIObjectiveSubView obj = collectContainer.GetChild(i).GetComponent<UIObjectiveSubView>();
				subviews.Add(obj);
			}
			return subviews;
		} else {
			// The list comes back empty when the anchor is missing.
			Debug.Log("Top center anchor does not exist!");
		}
		return subviews;
	}

	public List<Vector3> GetGoalsPositions(){
		List<Vector3> positions = new List<Vector3>();
		 Transform topCenterAnchor = this.transform.FindChild("TopCenterAnchor");
		if( topCenterAnchor != null ){
			Transform objectiveContainer = topCenterAnchor.FindChild("ObjectivesContainer");
		
			Transform collectContainer = objectiveContainer.FindChild("CollectContainer");
			// Positions follow the same child order as GetGoalsInTray, so index i in both refers
			// to the same goal.
			for( int i = 0 ; i < collectContainer.childCount ; ++i ){
				positions.Add(CamUtils.NguiToScreenPosition(collectContainer.GetChild(i).gameObject));
			}
			return positions;
		} else {
			Debug.Log("Top center anchor does not exist!");
		}
		return positions;
	}

	public void IgnoreMoves() {
		Debug.Log("IgnoreMoves()");
		tutorialIgnoreMoves = true;
	}

	public void StartMoves() {
		Debug.Log("StartMoves()");
		tutorialIgnoreMoves = false;
	}

	public void HideForTutorials( Parameters p){
		Debug.Log("HideForTutorials");
		// A false value clears the pending hide but does not make the screen visible again.
		tutorialHideUI = p.GetBoolExtra("tutorialhide", false);
		if(tutorialHideUI) {
			SetVisibility(false);
		}
	}

	public void SetTutorialStarted() {
		tutorialActive = true;
	}

	public void SetTutorialFinished() {
		tutorialActive = false;
	}

	public void ShowBoosterHint( Parameters boosterParams ){
		// The int is cast to the booster enum without a range check; a missing "type" gives value
		// 0.
		int type = boosterParams.GetIntExtra("type", 0);
		BoosterConstants.MainGameBoosterType boosterType = (BoosterConstants.MainGameBoosterType)type;
		boosterHints.SetBoosterType(boosterType);
		boosterHints.Show();
	}

	public void HideBoosterHint( Parameters boosterParams ){
		// The parameter is unused, so callers may pass null.
		boosterHints.Hide();
	}
}
