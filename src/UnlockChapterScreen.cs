/*
 * Runs the chapter gate popup, which shows the key slots owned toward a gate level. It lets the
 * player start a timed search (a lotto) for one more key, ask friends, watch a video ad, or open
 * the buy-all panel, and it completes the level once key requirements are met. OnShowEvent stores
 * the current level as the gate level, and SetChapterGate then works from that field. Update polls
 * a pending search every frame; when its end time passes, ResolveLottoResult awards a key on
 * success, clears the lotto and queries again. While hasTutorial is set, closing is blocked and
 * most buttons do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnlockChapterScreen : View {
	/// <summary>
	/// PlayerPrefs key holding the outcome of the last resolved search as one of the three codes
	/// below; an absent key reads as not started.
	/// </summary>
	private const string PREFS_GATE_SEARCH_LAST_RESULT = "PREFS_GATE_SEARCH_LAST_RESULT";
	private const int GATE_SEARCH_SUCCESS = 1;
	private const int GATE_SEARCH_FAILED = 0;
	private const int GATE_SEARCH_NOT_STARTED = 2;

	[SerializeField] private LocalizedLabel searchTimeLeftLabel;
	[SerializeField] private UILabel goldAmountLabel;
	[SerializeField] private LocalizedLabel fbButtonLabel;
	[SerializeField] private UIButton searchHelpButton;
	[SerializeField] private UIButton askFriendButton;
	[SerializeField] private UIButton buyButton;
	[SerializeField] private UISprite[] keySlotIcons;
	[SerializeField] private UITexture[] passportImages;
	[SerializeField] private GameObject lockedChapterGate;
	[SerializeField] private GameObject completedChapterGate;
	[SerializeField] private GameObject videoAdsButton; // video ads
	[SerializeField] private LocalizedLabel torchCountLabel;
	[SerializeField] private UILabel torchObjectiveCountLabel;
	[SerializeField] private UIProgressBar torchProgressBar;
	[SerializeField] private FirePortraits firePortraits;

    /// <summary>
    /// Gold price shown on the buy button; UpdateGoldRequiredToUnlock overwrites it only for 1 to 3
    /// needed pieces, so other counts keep the last value.
    /// </summary>
    private int requiredGoldToUnlock = 12;

	private string CONNECT_STRING = "FB_CONNECT_BUTTON_STRING";
	private string UNLOCK_CHAPTER_ASK_STRING = "UNLOCK_CHAPTER_ASK_STRING";

	/// <summary>
	/// The current search from the progress controller; it stays null until it is queried or
	/// started, and Update and ShowVideoAds skip their work while it is null.
	/// </summary>
	private LottoResult lottoResult;
	private bool isChapterGateLock;
	/// <summary>
	/// Set once a search starts from this screen, and not cleared anywhere here; closing the screen
	/// afterwards shows an interstitial.
	/// </summary>
	private bool isSearchForTorch;
	private int chapterGateLevel;

    /// <summary>
    /// True while a chapter gate tutorial step runs; it blocks Hide and the ad and ask-friends
    /// buttons, and makes a resolved search count as success.
    /// </summary>
    private bool hasTutorial;
	
	void OnEnable() {
		SoundManager.Instance.PlaySFX("big_popup_in", 0, 1f);
	}
	
	void Start () {
        // Chooses the completed or the locked gate art from whether the gate level has been
        // beaten.
        bool chapterLevelIsBeaten = LevelProgressionManager.Instance.IsLevelCompleted(chapterGateLevel);
        if (chapterLevelIsBeaten)
        {
            UpdateMapPiece();
            lockedChapterGate.SetActive(false);
            completedChapterGate.SetActive(true);
        }
        else
        {
            lockedChapterGate.SetActive(true);
            completedChapterGate.SetActive(false);
        }
	}

	void Update() {
		// Polling every frame makes the countdown label tick and resolves an expired search
		// without any player input.
		UpdateSearchTime ();
	}

    /// <summary>
    /// Left empty, so the back button does nothing on this screen.
    /// </summary>
    public override void OnBackButtonPressed()
    {
    }

    public override void OnShowEvent()
    {
        IsConnectedToFacebook(PPLSDK.IsLoggedIn);
        // SetChapterGate and everything after it read this field as the gate level.
        chapterGateLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        UpdateMapPiece();
    }

	public override void OnHideEvent()
	{
        // The interstitial shows only if a search was started during this screen's life.
        if (isSearchForTorch)
        {
            DNCChartboostController.ShowInterstitial(DNCCBLocation.ChapterGateScreen);
        }

        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TRANSITION_END);
	}

    public override void Hide()
    {
        // While a tutorial runs, the popup won't close, including from the close button.
        if (hasTutorial)
        {
            return;
        }

        base.Hide();
        SoundManager.Instance.PlaySFX("big_popup_out", 0, 1f);
    }

	private void IsConnectedToFacebook(bool isConnected) {
		if(isConnected) {
			fbButtonLabel.FormatText(UNLOCK_CHAPTER_ASK_STRING);
		}
		else {
			fbButtonLabel.FormatText(CONNECT_STRING);
		}
	}

	/// <summary>
	/// This method uses this.chapterGateLevel, the field set in OnShowEvent, rather than the
	/// parameter of the same name. The steps run in order: lay out buttons, stop if the level is
	/// already beaten, complete the level if keys suffice, and otherwise load the search state.
	/// </summary>
	public void SetChapterGate(bool isGateLocked, int chapterGateLevel) {
		isChapterGateLock = isGateLocked;
		// Runs first so button visibility and the gold store tutorial flag are set before any
		// early return below.
		ProcessUnlocking ();
		
		Debug.Log ("SetChapterGate() chapter gate lockedstatus: " + isChapterGateLock + ", level " + chapterGateLevel);
        Debug.Log("hasTutorial " + hasTutorial);

        bool chapterLevelIsBeaten = LevelProgressionManager.Instance.IsLevelCompleted(this.chapterGateLevel);
        if (chapterLevelIsBeaten)
        {
            UpdateMapPiece();
            return;
        }

        if (chapterLevelIsBeaten == false
            && LevelProgressionManager.Instance.HasMetKeyRequirements(this.chapterGateLevel))
        {
            // Moves to the world map only when ReportLevelCompleted returns true; in either case
            // the rest of the setup is skipped.
            if (LevelProgressionManager.Instance.ReportLevelCompleted())
            {
                LoadingManager.LoadScene("LevelWorldMap");
            }
            return;
        }

		// A null controller means the search can't be queried yet; the dialog closes this screen
		// after 2 seconds.
		if(UserProgressHandler.GetInstance().Controller == null) {
			Debug.LogWarning("User Progress handler not yet found. Try again later since PPL SDK is still initializing.");
			GenericDialog dialog = DialogBuilder.CreateDialog("Chapter gate unavailable. Try again later since PPL SDK is still initializing.", DialogBuilder.DialogType.GENERIC_DIALOG);
			dialog.SetShowingTime(2f, () => Hide ());
			dialog.Show();
		}
		else {
			QueryExistingLotto();
			UpdateMapPiece ();
			UpdateGoldRequiredToUnlock ();

            // The tutorial runs only on gate 10002 with no keys earned yet, counted against a
            // fixed 3: for example, 3 keys left gives 0 earned and starts it, while 1 left gives 2
            // earned and skips it.
            if (chapterGateLevel == 10002)
            {
                int maxKeys = 3;
                int numKeysLeft = LevelProgressionManager.Instance.GetNumKeysLeft(this.chapterGateLevel);
                int numkeysEarned = maxKeys - numKeysLeft;
                if (numkeysEarned == 0)
                {
                    hasTutorial = TutorialPrelevel.Instance.StartChapterGate2Tutorial();
                    if (hasTutorial)
                    {
                        TutorialPrelevel.Instance.ShowHandOn(searchHelpButton.gameObject, TutorialPrelevel.TutorialHandTarget.CHAPTERGATE_UNLOCK_BUTTON);
                        // During the tutorial only the search button stays usable; ask and buy are
                        // disabled, and the buy button's animation is stopped.
                        askFriendButton.isEnabled = false;
                        buyButton.isEnabled = false;
                        if (buyButton.animation != null)
                        {
                            buyButton.animation.Stop();
                        }
                    }
                }
            }
		}

		// This also runs on the not-ready path, where ShowVideoAds returns at once if no lotto has
		// been fetched.
		ShowVideoAds ();
	}

	/// <summary>
	/// Updates the torch counters.
	/// </summary>
	private void UpdateTorchCounters() {
		// The limit is at least 20 for any level, so the division below never divides by zero.
		int limit = GetTorchLimitByGateLevel (chapterGateLevel);
		int keysLeft = LevelProgressionManager.Instance.GetNumKeysLeft (chapterGateLevel);

		// Example: limit 40 with 10 still needed shows 30/40 and 0.75 on the bar.
		int collected = limit - keysLeft;
		torchCountLabel.FormatText ("TORCH_COUNTER_STRING", collected, limit);
		torchObjectiveCountLabel.text = limit.ToString ();

		torchProgressBar.value = (float)collected / (float)limit;
		// Despite its name, isFull is true as soon as one torch is collected; the bar's Foreground
		// child is hidden only at zero.
		bool isFull = collected > 0 ? true: false;
		torchProgressBar.transform.FindChild("Foreground").gameObject.SetActive(isFull);
	}

	/// <summary>
	/// Clears hasTutorial first. An unlocked gate shows every key slot and hides the three action
	/// buttons. A locked gate shows the buttons and, during the gold store tutorial, points the
	/// hand at the buy button and marks the tutorial as active.
	/// </summary>
	private void ProcessUnlocking() {
        hasTutorial = false;
		if(isChapterGateLock == false) {
			for(int i = 0; i < keySlotIcons.Length; i++) {
                keySlotIcons[i].gameObject.SetActive(true);
			}
			searchHelpButton.gameObject.SetActive (false);
			askFriendButton.gameObject.SetActive (false);
			buyButton.gameObject.SetActive (false);
		}
		else {
            searchHelpButton.gameObject.SetActive(true);
            askFriendButton.gameObject.SetActive(true);
            buyButton.gameObject.SetActive(true);

            if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)
            {
                hasTutorial = true;
                TutorialPrelevel.Instance.ShowHandOn(buyButton.gameObject, TutorialPrelevel.TutorialHandTarget.CHAPTERGATE_SEARCH_BUTTON);
            }
		}
	}

	
	/// <summary>
	/// Shows the video ads.
	/// </summary>
	private void ShowVideoAds () {
		// With no lotto fetched, the ad button keeps whatever state it already had.
		if (lottoResult == null) {
			return;
		}
        
        int chapterGate = LevelProgressionManager.Instance.GetCurrentLevel();
		bool isLottoPending = lottoResult.Status == LottoResult.LottoStatus.Pending;
		
		// The reward id is built from the current level; for example, level 10003 gives
		// RewardAds_SearchTimeHalf_10003.
		bool isRewardAvailable = ProfileDataSystem.Instance.IsRewardAvailable ("RewardAds_SearchTimeHalf_" + chapterGate,
		                                                                       chapterGate);
        bool isUnityAdsEnabled = FyberAdsHelper.IsUnityAdsEnabled;
		// The button is visible only while a search is pending, this gate's reward is still
		// available and Unity Ads is enabled.
		videoAdsButton.SetActive (isLottoPending && isRewardAvailable && isUnityAdsEnabled);
		
	}
	
	public void OnVideoAdsButtonClick() {
        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)
        {
            return;
        }
        
        if (hasTutorial)
        {
            return;
        }

		GenericDialog dialog = DialogBuilder.CreateDialog("CONFIRM_WATCH_ADS_HALF_SEARCH_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
		// Only confirming starts the ad; the negative action is null.
		dialog.SetPositiveNegativeActions(OnConfirmWatchVideoAds, null);
	}
	
	private void OnConfirmWatchVideoAds () {
		FyberAdsHelper.ShowAdsWithGateKeyReward("searchTorch", true);
	}
	
	
    public void OnSearchButtonClick() {
        Debug.Log("OnSearchButtonClick() hasTutorial " + hasTutorial);

        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)
        {
            return;
        }
        
        // Both branches build a generator for the current level, start the countdown and mark a
        // search as made. The tutorial branch also flags the generator as a tutorial and advances
        // the mascot instead of refreshing the ad button.
        if (hasTutorial)
        {
            SoundManager.Instance.PlaySFX("button", 0, 1f);
            DragonLottoGenerator lottoGenerator = new DragonLottoGenerator(LevelProgressionManager.Instance.GetCurrentLevel());
            lottoGenerator.SetTutorial(hasTutorial);

            lottoResult = UserProgressHandler.GetInstance().Controller.SetupLotto(lottoGenerator);	
            StartSearchTime();
            isSearchForTorch = true;
            TutorialPrelevelMascot.Instance.NextAction();

        }
        else
        {
            SoundManager.Instance.PlaySFX("button", 0, 1f);
            DragonLottoGenerator lottoGenerator = new DragonLottoGenerator(LevelProgressionManager.Instance.GetCurrentLevel());

            lottoResult = UserProgressHandler.GetInstance().Controller.SetupLotto(lottoGenerator);
            StartSearchTime();
            ShowVideoAds();
            isSearchForTorch = true;
        }
	}

	/// <summary>
	/// A pending search starts the countdown. A finished one is resolved first, which clears the
	/// lotto and calls this method again before ResetSearchTime runs here. Any other status just
	/// resets the search UI.
	/// </summary>
	public void QueryExistingLotto() {
		lottoResult = UserProgressHandler.GetInstance().Controller.GetLottoResult();
		if(lottoResult.Status == LottoResult.LottoStatus.Pending) {
			StartSearchTime();
		}
		else {
			if(lottoResult.Status == LottoResult.LottoStatus.Finished) {
				ResolveLottoResult();	
			}

			ResetSearchTime ();
		}
	}

	
	/// <summary>
	/// Hides nothing; it shows the countdown label and disables the search button until
	/// ResetSearchTime enables it again.
	/// </summary>
	private void StartSearchTime() {
		searchTimeLeftLabel.gameObject.SetActive (true);
		searchHelpButton.isEnabled = false;
	}
	
	private void ResetSearchTime() {
		searchTimeLeftLabel.FormatText ("UNLOCK_CHAPTER_SEARCH_STRING");

		int lastResult = PlayerPrefs.GetInt (PREFS_GATE_SEARCH_LAST_RESULT, GATE_SEARCH_NOT_STARTED);
		switch (lastResult) {

		case GATE_SEARCH_SUCCESS:
			break;
		case GATE_SEARCH_FAILED:
			break;
		case GATE_SEARCH_NOT_STARTED:
			break;
		}
		
		searchHelpButton.isEnabled = true;
	}
	
	private void UpdateSearchTime() {
		if (lottoResult != null && lottoResult.Status == LottoResult.LottoStatus.Pending) {
			// Subtracting DateTimes ignores Kind, so EndTime has to hold a UTC time for this
			// difference to be correct.
			TimeSpan timeleft = lottoResult.EndTime - DateTime.UtcNow;
			if (timeleft.TotalSeconds > 0) {
				// Uses the Hours component, which ignores whole days; a remaining time of 1 day, 2
				// h, 5 min and 9 s shows 02:05:09.
				searchTimeLeftLabel.FormatText(string.Format ("{0}:{1}:{2}", 
				                                              timeleft.Hours.ToString ("00"), 
				                                              timeleft.Minutes.ToString ("00"),
				                                              timeleft.Seconds.ToString("00")));
			} else {
				// Resolution clears the lotto and queries again, so later frames read the status
				// of the new result.
				ResolveLottoResult ();
			}
		}
	}

	/// <summary>
	/// Adds one key to the gate and refreshes the slots and the price. It then shows the success
	/// dialog for 2 seconds, or 5 during the tutorial, and the dialog's callback runs
	/// CheckIfRequirementsMet.
	/// </summary>
	private void ReportSuccessLotto () {
		LevelProgressionManager.Instance.AddKeyEarned(chapterGateLevel, 1);
		Debug.Log("Added key on " + chapterGateLevel);

		UpdateMapPiece ();
		UpdateGoldRequiredToUnlock ();

        float timeout = 2f;
        if (hasTutorial)
        {
            timeout = 5f;
            TutorialPrelevel.Instance.ForceHideHand();

            TutorialPrelevelMascot.Instance.NextAction();

        }
      
        GateSuccessDialog.Create(timeout, CheckIfRequirementsMet);
	}

    private void CheckIfRequirementsMet()
    {
        Debug.Log("CheckIfRequirementsMet()");

        // The tutorial is ended before the completion check so hasTutorial is already false if the
        // scene changes.
        if (hasTutorial)
        {
            TutorialPrelevel.Instance.EndChapterGate2Tutorial();
            hasTutorial = false;
        }

        if (LevelProgressionManager.Instance.HasMetKeyRequirements(chapterGateLevel))
        {
            if (AnalyticsManager.IsReleaseBuild)
            {
                AnalyticsManager.Instance.GetAnalytics().ChapterGateUnlock(PELRODORAnalytics.GateUnlockMethod.SearchTorch);
            }

            if (LevelProgressionManager.Instance.ReportLevelCompleted())
            {
                LoadingManager.LoadScene("LevelWorldMap");
            }
        }
        else
        {
            // With keys still missing, the black overlay is shown over this panel.
            UIBlackOverlay.Show(GetComponent<UIPanel>(), this);
        }
    }

	private void ResolveLottoResult () {
		lottoResult = UserProgressHandler.GetInstance().Controller.GetLottoResult();
        // During the tutorial any search counts as success, whatever Result holds.
        if (lottoResult.Result || hasTutorial)
        {
			SoundManager.Instance.PlaySFX("ChapterGateSearchSuccess", 1f, 1f);
			ReportSuccessLotto ();
			PlayerPrefs.SetInt (PREFS_GATE_SEARCH_LAST_RESULT, GATE_SEARCH_SUCCESS);
		} else {
			GateFailDialog.Create(1.5f, null);
            SoundManager.Instance.PlaySFX("gate_result_fail", 0, 1f);
			PlayerPrefs.SetInt (PREFS_GATE_SEARCH_LAST_RESULT, GATE_SEARCH_FAILED);
			Debug.Log("Player failed the lotto!");
		}

		// Clearing and then querying again resets the search button and label for the next search.
		UserProgressHandler.GetInstance().Controller.ClearLotto();
		QueryExistingLotto();
	}

	public void OnAskFriendsButonClick () {
        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)
        {
            return;
        }
        
        if (hasTutorial)
        {
            return;
        }

        SoundManager.Instance.PlaySFX("button", 0, 1f);


        Debug.LogWarning("Ask Friends Button Clicked");

		// A logged-in player sends a map piece request for this gate; anyone else gets the
		// Facebook connect panel.
		if(PPLSDK.IsLoggedIn) {
			PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, OnSendMapRequestCallback, chapterGateLevel);

            if (AnalyticsManager.IsReleaseBuild)
            {
                AppsFlyerUtil.TrackRequestGate();
            }
		}
		else {
			ViewHandler.Instance.Show("ConnectFbPanel");
		}
	}

	private void OnSendMapRequestCallback(bool success) {
		// Records the request in analytics whether or not it succeeded.
		AnalyticsManager.Instance.ViralitySendPassportRequest();
	}

	public void OnUnlockButtonClick () {
        // Pressing buy ends either tutorial state and hides the hand before the buy panel opens.
        if (hasTutorial || TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)
        {
            hasTutorial = false;
            TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.CHAPTERGATE_UNLOCK_BUTTON);
        }
        SoundManager.Instance.PlaySFX("button", 0, 1f);

		ViewHandler.Instance.Show("BuyAllTorchPanel");
		// The cast works only if Show has already made BuyAllTorchPanel the active view; any other
		// view throws InvalidCastException.
		BuyAllTorchScreen buyTorch = (BuyAllTorchScreen)ViewHandler.Instance.GetActiveView();
		buyTorch.UpdateDisplay(chapterGateLevel);
	}
	
	public void OnCloseButtonClick() {
        Hide();
        SoundManager.Instance.PlaySFX("button", 0, 1f);
	}

	private void UpdateMapPiece () {
		// Abs turns a negative keys-left count positive before it is used to count owned slots.
		int mapPieceLeft = LevelProgressionManager.Instance.GetNumKeysLeft (chapterGateLevel);
		mapPieceLeft = Mathf.Abs (mapPieceLeft);
		Debug.LogWarning ("Map Piece Left: " + mapPieceLeft);
		LockAllKeys ();
		
		
		// Owned equals slots minus keys left; for example, 3 slots with 1 left gives 2 owned, and
		// more left than slots gives a negative count, so the loop below doesn't run.
		int mapPiecesOwned = keySlotIcons.Length - mapPieceLeft;
		List<string> mapList = LevelProgressionManager.Instance.GetFriendsMapList (chapterGateLevel);

		firePortraits.SetFireVisible (mapPieceLeft > 0);
		if (mapPieceLeft > 0) {
			firePortraits.SetFireActive (mapPiecesOwned);
		}
		
		for (int i = 0; i < mapPiecesOwned; i++) {
			// A friend id without '-' loads that friend's profile picture asynchronously;
			// otherwise, or past the end of the list, the plain key icon is shown.
			if (i < mapList.Count && !mapList [i].Contains ("-")) {
				// Copies i so each callback writes to its own portrait rather than to the loop
				// variable's final value.
				int index = i;
				PPLSDK.SocialHelper.GetProfilePictureBySocialId (mapList [i],
				                                                 (Texture texture) => {
					UpdatePortrait (passportImages [index], texture);
				});
			} else {
                keySlotIcons[i].gameObject.SetActive(true);
			}
		}

		EventBroadcaster.Instance.PostEvent (EventNames.ON_UPDATE_CHAPTER_GATE_KEYS);
	}

	private void UpdatePortrait (UITexture uiTexture, Texture texture) {
		// A null texture leaves the current image in place.
		if (texture != null) {
			uiTexture.mainTexture = texture;
		}
	}
	
	private void UpdateGoldRequiredToUnlock () {
		// Price by pieces still needed: 1 costs 3 gold, 2 costs 6 and 3 costs 8; any other count
		// keeps the earlier price.
		int numberOfMapPiece = UserProgressHandler.GetInstance ().Controller.GetMapPieceNeededToPass (chapterGateLevel);
		
		switch (numberOfMapPiece) {
		case 1:
			requiredGoldToUnlock = 3;
			break;
		case 2:
			requiredGoldToUnlock = 6;
			break;
		case 3:
			requiredGoldToUnlock = 8;
			break;
		}
		goldAmountLabel.text = requiredGoldToUnlock.ToString (); 
	}

	
	private void LockAllKeys() {
		for(int i = 0; i < keySlotIcons.Length; i++) {
			keySlotIcons[i].gameObject.SetActive(false);
		}
	}

	private void UnlockAllKeys() {
		for(int i = 0; i < keySlotIcons.Length; i++) {
			keySlotIcons[i].gameObject.SetActive(true);
		}
	}

	public static string GetTorchCountKeyByGateLevel (int gateLevel) {
        // Gates other than 10002 to 10005 fall back to the CH1 key.
        string gateKey = "CURRENT_TORCH_COUNT_CH1_KEY";
        switch (gateLevel)
        {
            case 10002:         gateKey = "CURRENT_TORCH_COUNT_CH2_KEY";         break;
            case 10003:         gateKey = "CURRENT_TORCH_COUNT_CH3_KEY";         break;
            case 10004:         gateKey = "CURRENT_TORCH_COUNT_CH4_KEY";         break;
            case 10005:         gateKey = "CURRENT_TORCH_COUNT_CH5_KEY";         break;
        }

		return gateKey;
	}

	public static int GetTorchLimitByGateLevel(int gateLevel) {
        // The limit grows by 20 per chapter, so 10002 gives 40 and 10005 gives 100; any other
        // level gets 20.
        int limit = 20;
        switch (gateLevel)
        {
            case 10002:         limit = 40;         break;
            case 10003:         limit = 60;         break;
            case 10004:         limit = 80;         break;
            case 10005:         limit = 100;         break;
        }

		return limit;
	}
}
