/*
 * Drives the level-select overlay: gold, heart, torch, message and quest counters, the settings
 * panel, the promo and video-ad buttons, and the shop, gold, mail, quest and social buttons. Start
 * subscribes the counter refreshers and tutorial handlers to EventBroadcaster events, so later
 * changes repaint the labels without polling. Update polls only the heart refill countdown and the
 * bundle hint timer. Most button handlers first check ViewHandler.IsUIActionsPermitted and the
 * prelevel tutorial state, then open a panel by name, often after an asynchronous connectivity
 * check that picks the panel. The tutorial handlers and SetButtonsActive share the same set of
 * buttons, turning them off and back on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class LevelSelectHudScreen : View {
	[SerializeField]
	private UIButton addLifeButton;
	[SerializeField]
	private GameObject addLifeActiveButton;
	[SerializeField]
	private GameObject addLifeDisabledButton;
	[SerializeField]
	private UIButton addGoldButton;
	[SerializeField]
	private UIButton shopButton;
	[SerializeField]
	private UIButton mailButton;
	[SerializeField]
	private UIButton dailyQuestsButton;
	[SerializeField]
	private UILabel dailyQuestsNumber;
	[SerializeField]
	private GameObject questCompleteIndicator;
	[SerializeField]
	private ToggleButton settingsButton;
	[SerializeField]
	private NewToggleButton musicToggle;
	[SerializeField]
	private NewToggleButton soundToggle;
	[SerializeField]
	private HeartTimerView heartTimerView;
	[SerializeField]
	private UILabel goldLabel;
	[SerializeField]
	private UILabel messageCountLabel;
	[SerializeField]
	private UILabel heartCountLabel;
	[SerializeField]
	private UILabel torchCountLabel;
	[SerializeField]
	private GameObject extendedSettings;

	[SerializeField]
	private UIButton fbUIButton;
	[SerializeField]
	private UISprite fbLogin;
	[SerializeField]
	private UISprite fbLogout;

	[SerializeField]
	private UIButton likeUIButton;
	[SerializeField]
	private Animation fbLikeAnim;
	[SerializeField]
	private UISprite fbLikeButton;
	[SerializeField]
	private UISprite fbLikedButton;

	[SerializeField]
	private GameObject bundleButton;
	/// <summary>
	/// Seconds between hint animations on the bundle button; also the starting and reset value of
	/// promoAnimTimer.
	/// </summary>
	[SerializeField]
	private float promoHintDelay = 10f;
	[SerializeField]
	private TweenPosition bundleButtonTweenPos;
	[SerializeField]
	private TweenColor bundleButtonTweenColor;
	[SerializeField]
	private UIGrid popupIconGrid;

	[SerializeField]
	private GameObject moreAppsButton;

	[SerializeField]
	private GameObject videoAdsButton;
	[SerializeField]
	private Animator videoAdsButtonAnimator;

	/// <summary>
	/// Counts down in Update only while the bundle button is active; it is not reset when the
	/// button hides, so the countdown resumes where it stopped.
	/// </summary>
	private float promoAnimTimer;

	private bool isTimerActivated = false;
	
	//DNC Fanpage url
	private string dncFanpageUrl = "https://fanpage.example/dnc";
	private bool gameFail = false;

	/// <summary>
	/// Set to true only by VerifyUserLikedPage when the likes response has two or more entries.
	/// </summary>
	private bool isPageLiked = false;
	
	/// <summary>
	/// True while the like popup is closed, so the next OnFBLinkClick plays it forward; each call
	/// flips it.
	/// </summary>
	private bool isShowLikePopup = true;
	/// <summary>
	/// Cached by CheckHeartAvailability and read by OnAddLifeButtonClick to choose between opening
	/// the heart store and the locked sound.
	/// </summary>
	private bool isHeartFull;
	/// <summary>
	/// True when UserItemHandler has no controller; UpdateHeartRefillTime then skips the countdown
	/// entirely.
	/// </summary>
	private bool debugMode;

	public bool DebugMode {
		get { return debugMode; }
	}

	void Awake () {
		debugMode = UserItemHandler.GetInstance().Controller == null;
	}

    void OnEnable()
    {
        // Re-lays out the icon grid each time the HUD is enabled, because icons may have been
        // shown or hidden while it was inactive.
        RepositionGrid();
    }

	void Start () {
		// Each event maps to the refresher for one label or state, so posting it from elsewhere
		// updates only that part of the HUD.
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_HEARTS_UPDATED, CheckHeartAvailability);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_TORCH_UPDATED, UpdateTorchCounter);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATE_MESSAGE_COUNTER, UpdateMessageCounter);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATED_LEVEL_PROGRESS_EVENT, OnRefresh);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATE_QUEST_COUNTER, UpdateQuestCounter);

		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELGOLD_CHECKED, FreeGoldDialogClicked);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELGOLD_TAKEN, FreeGoldTaken);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP, BoosterInShopClicked);

		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_STARTERPACKAGE_START, StartButtonPromoEffect);

		
		// Toggles the settings button once and then forces the extended panel hidden, so the panel
		// starts closed whatever state the toggle had.
		settingsButton.Toggle();
		UpdateToggleDisplays();
		extendedSettings.SetActive(false);

		CheckAndSetPermanentBoosters();

		// Starts the first hint countdown at the full delay, e.g. 10 seconds after the bundle
		// button first shows.
		promoAnimTimer = promoHintDelay;

		ViewHandler.Instance.PutToPool("LevelBriefingScreenPanel");

		OnGoldChanged();
		CheckAndSetPermanentBoosters();
		CheckHeartAvailability ();

		// The message count is fetched only when the player is logged in and connected; otherwise
		// the label keeps its current text.
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
			// check if player login to FB and connected to internet
			if(PPLSDK.IsLoggedIn && status == InternetStatus.Connected){
				UpdateMessageCounter();
			}
		});

		// The video-ad button starts hidden; only OnShowEvent can reveal it.
		ShowVideoRewardsButton(false);
		SetMoreAppsButtonActive(DNCChartboostController.IsChartBoostEnabled);
        QuestsManager.Initialize();
	}

	/// <summary>
	/// Full repaint on level progress: heart slots and cooldown are reapplied before hearts are
	/// read, and quests are recomputed before their counter is drawn.
	/// </summary>
	private void OnRefresh() {
		OnGoldChanged();
		CheckAndSetPermanentBoosters();
		CheckHeartAvailability();
		UpdateQuest();
		UpdateTorchCounter();
	}
	
	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_HEARTS_UPDATED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_GOLD_UPDATED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_TORCH_UPDATED);

		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.TUTORIAL_PRELEVELGOLD_CHECKED, FreeGoldDialogClicked);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.TUTORIAL_PRELEVELGOLD_TAKEN, FreeGoldTaken);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP, BoosterInShopClicked);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_UPDATED_LEVEL_PROGRESS_EVENT, OnRefresh);
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_UPDATE_QUEST_COUNTER, UpdateQuestCounter);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_STARTERPACKAGE_START);
	}

	private void OnApplicationPause(bool pause) {
		if (pause) {
			// Re-enables the like button whenever the app goes to the background.
			likeUIButton.isEnabled = true;
		}
		Debug.Log ("DNCCheck-OnApplicationPause: " + pause);
	}

	public override void OnShowEvent(){
		base.OnShowEvent();
		
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
			// check if player login to FB and connected to internet
			if(PPLSDK.IsLoggedIn && status == InternetStatus.Connected){
				UpdateMessageCounter();
			}
		});
        
        // The bundle button shows if any one of the four bundles is available; the grid is not
        // repositioned here.
        bool isBundleAvailable = Bundle.CheckIfBundleAvailable("STARTER_PACKAGE_BUNDLE_KEY_STRING")
                              || Bundle.CheckIfBundleAvailable("MAX_HEART_BUNDLE_KEY_STRING")
                              || Bundle.CheckIfBundleAvailable("REDUCE_COOLDOWN_BUNDLE_KEY_STRING")
                              || Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING");

        this.bundleButton.SetActive(isBundleAvailable);

		int lastLevelUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
		bool showButton = ProfileDataSystem.Instance.IsRewardAvailable("RewardAds_Gold");
		// The video-ad button is updated only once level 12 or later is unlocked and the ad helper
		// reports free gold; otherwise it keeps its previous visibility. Its visibility then
		// follows the same reward key that OnVideoAdsWatchComplete uses.
		if (lastLevelUnlocked >= 12 && FyberAdsHelper.IsFreeGoldAvailable) {
			ShowVideoRewardsButton (showButton);
			Debug.Log ("DNCCheck-Enter");
		}
		Debug.Log ("DNCCheck-FreeGold:" + showButton);
    }

	public override void OnHideEvent(){
		base.OnHideEvent();

		// close settings extended when sphinx needs help
		if(settingsButton.IsChecked()){
			settingsButton.Toggle();
			extendedSettings.SetActive(false);
		}
	}

	public override void OnBackButtonPressed(){
		Debug.Log ("OnBackButtonPressed - Level Select HUD");
	}

	// For test purpose
	void Update(){
		// Runs every frame; the key handlers below deduct or add a heart and log heart slot and
		// cooldown values.
		UpdateHeartRefillTime();

		if (Input.GetKeyDown(KeyCode.Space)){
			ProfileDataSystem.Instance.DeductHeart(1);
		} else if (Input.GetKeyDown(KeyCode.B)){
			ProfileDataSystem.Instance.AddHeart();
		} else if (Input.GetKeyDown(KeyCode.LeftControl)){
			Debug.Log("profile data system: max heart slot: " + ProfileDataSystem.Instance.GetMaxHeartSlot());
			Debug.Log("profile data system: heart CD: " + ProfileDataSystem.Instance.GetHeartCooldown());
		}

		// Hint timer example: with a 10 second delay and the bundle button active, PlayPromoHint
		// fires once every 10 seconds and the timer refills to 10.
		if (bundleButton != null && bundleButton.activeSelf){
			promoAnimTimer -= Time.deltaTime;
			if (promoAnimTimer <= 0f){
				promoAnimTimer = promoHintDelay;
				PlayPromoHint();
			}
		}		
	}

	public void SetMoreAppsButtonActive(bool isActive){
		moreAppsButton.SetActive(isActive);
	}

	public void SetBundleButtonActive(bool isActive){
		bundleButton.SetActive(isActive);
        RepositionGrid();
	}
	
	#region Settings button handler
	
	/// <summary>
	/// Blocked while UI actions are not permitted or any prelevel tutorial runs.
	/// </summary>
	public void OnSettingsButtonClick() {
		if (!ViewHandler.Instance.IsUIActionsPermitted()) {
			return;
		}
		if (TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}
		settingsButton.Toggle();

        // If the like popup is currently open, it is played closed first.
        if (!isShowLikePopup)
        {
            OnFBLinkClick();
        }

		// When opening, the FB button shows the logout sprite if logged in and the login sprite
		// otherwise; when closing, only the exit animation event is posted and the panel is not
		// deactivated here.
		if (settingsButton.IsChecked()) {
			extendedSettings.SetActive(true);
			if (!PPLSDK.IsLoggedIn)
			{
				SwitchFBButton(false);
			}
			else
			{
				SwitchFBButton(true);
			}
		}
		else{
			EventBroadcaster.Instance.PostEvent(EventNames.EXIT_SETTINGS_ANIMATION);
		}
		
		// menu button sound
		SoundManager.Instance.PlaySFX("button");
	}

	public void ShowVideoRewardsButton(bool isShow) {
		videoAdsButton.SetActive(isShow);
        RepositionGrid();
	}
	
	/// <summary>
	/// True shows the logout sprite and hides the login sprite; false does the reverse.
	/// </summary>
	private void SwitchFBButton(bool isOnline)
	{
		fbLogin.gameObject.SetActive(!isOnline);
		fbLogout.gameObject.SetActive(isOnline);
	}
	
	public GameObject GetExtendedSettings() {
		return extendedSettings;
	}
	
	public void OnExtraButtonClick() {
		this.Hide();
	}
	
	#endregion
	
	#region Button Actions

	public void OnAddLifeButtonClick() {
		if (!ViewHandler.Instance.IsUIActionsPermitted() || TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}

		// With full hearts the store does not open and only the locked sound plays. Otherwise the
		// store is shown and then initialized through the active view, so Show must make it the
		// active view.
		if (!isHeartFull) {
			SoundManager.Instance.PlaySFX("button");
			ViewHandler.Instance.Show("HeartStorePanel");
			HeartStoreScreen heartStoreScreen = (HeartStoreScreen) ViewHandler.Instance.GetActiveView();
			heartStoreScreen.Initialize();
		}
		else{
			SoundManager.Instance.PlaySFX("button_locked");
		}
	}

	/// <summary>
	/// The click sound plays before the permission and tutorial checks, so it plays even when the
	/// click is ignored.
	/// </summary>
	public void OnAddGoldButtonClick() {
		SoundManager.Instance.PlaySFX("button");
		if (!ViewHandler.Instance.IsUIActionsPermitted() ||  !TutorialPrelevel.Instance.IsNoTutorialOrIsAssignedTutorial(TutorialPrelevel.TutorialPreLevelType.GOLDSTORE)) {
			return;
		}
		
		// Hides the tutorial hand on the gold store button and shows a loading overlay that the
		// connectivity callback removes in every branch.
		TutorialPrelevel.Instance.HideHand (TutorialPrelevel.TutorialHandTarget.GOLDSTOREBUTTON);

		LoadingOverlay.Show();
		
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status)=>{
			// Panel choice: connected with the first-time buyer bundle and no tutorial opens the
			// offer; connected, or any tutorial even offline, opens the gold panel; bad internet
			// shows a dialog; anything else shows connection lost.
			if(status == InternetStatus.Connected && Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING") && !TutorialPrelevel.Instance.HasTutorial()){
				ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
			}
			else if (status == InternetStatus.Connected || TutorialPrelevel.Instance.HasTutorial()) {
				ViewHandler.Instance.Show("GetMoreGoldPanel");
			} else if (status == InternetStatus.BadInternet) {
				GenericDialog dialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING",
				                                                  DialogBuilder.DialogType.GENERIC_DIALOG);
				dialog.SetNeutralAction(null);		
			} else {
				ViewHandler.Instance.Show("ConnectionLostPanel");
			}
					
			LoadingOverlay.Hide();
		});
	}

	public void OnShopClick() {
		SoundManager.Instance.PlaySFX("button");
		if (!ViewHandler.Instance.IsUIActionsPermitted() ||  !TutorialPrelevel.Instance.IsNoTutorialOrIsAssignedTutorial(TutorialPrelevel.TutorialPreLevelType.DRAGONSHOP)) {
			return;
		} else {
			
			{//tutorial stuff
                // When the dragon shop tutorial is the active one, the click completes it and
                // clears the tutorial type before the shop opens.
                if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.DRAGONSHOP)
                {
					TutorialPrelevel.Instance.HideHand (TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUTTON);
                    TutorialPrelevel.Instance.SaveCompletedTutorial("dragonshop");
                    TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
                }
			}

			ViewHandler.Instance.Show("ShoppingPanel");
			// The shop inventory is filled only if the view now active has "shop" in its
			// lowercased name; only then is the cast to ShopScreen made.
			View viewOnShow = ViewHandler.Instance.GetActiveView();
			string viewName = viewOnShow.name.ToLower();
			if (viewName.Contains("shop")) {
				ShopScreen shopScreen = (ShopScreen)viewOnShow;
				shopScreen.SetShopInventory();
			}		
		}
	}
	
	public void OnPromoBundleClick() {
		SoundManager.Instance.PlaySFX("button");
		if (!ViewHandler.Instance.IsUIActionsPermitted()) 
			return;

		// The tutorial type is read before the asynchronous check, so the callback uses the value
		// from the time of the click.
		TutorialPrelevel.TutorialPreLevelType tutorialType = TutorialPrelevel.Instance.TutorialType;

		LoadingOverlay.Show();
		
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status)=>{
			// Offline is tolerated only during the starter package tutorial; every other offline
			// click shows connection lost.
			if(status != InternetStatus.Connected && tutorialType != TutorialPrelevel.TutorialPreLevelType.STARTERPACKAGE){
				LoadingOverlay.Hide();
				ViewHandler.Instance.Show("ConnectionLostPanel");
			}
			else {
				LoadingOverlay.Hide();
                // The starter package tutorial is completed and cleared here, the starter panel
                // opens if that bundle exists, and the buttons hidden by StartButtonPromoEffect
                // are restored.
                if (tutorialType == TutorialPrelevel.TutorialPreLevelType.STARTERPACKAGE)
                {
					TutorialPrelevel.Instance.HideHand (TutorialPrelevel.TutorialHandTarget.BUNDLE_BUTTON);
                    TutorialPrelevel.Instance.SaveCompletedTutorial("starterpackage");
                    TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
					if (Bundle.CheckIfBundleAvailable("STARTER_PACKAGE_BUNDLE_KEY_STRING"))
					{
						ViewHandler.Instance.Show("StarterPackagePanel");
					}
					else
					{
						Debug.Log("STARTER BUNDLE NOT AVAILABLE");
					}

					SetButtonsActive(true);
					return;

                }

				if (TutorialPrelevel.Instance.HasTutorial()) {
					//dont show bundle
					return;
				}

				// With more than one bundle the combined window opens; with exactly one, the first
				// matching bundle in this order picks its own panel, and with none nothing opens.
				if (Bundle.GetBundleCount > 1) {
					ViewHandler.Instance.Show("BundleWindowPanel");
				} else if (Bundle.CheckIfBundleAvailable("STARTER_PACKAGE_BUNDLE_KEY_STRING")) {
					ViewHandler.Instance.Show("StarterPackagePanel");
				} else if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING")) {
					ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
				} else if (Bundle.CheckIfBundleAvailable("MAX_HEART_BUNDLE_KEY_STRING") ) {
					ViewHandler.Instance.Show("GoldPlusMaxHeartPanel");
				} else if (Bundle.CheckIfBundleAvailable("REDUCE_COOLDOWN_BUNDLE_KEY_STRING")) {
					ViewHandler.Instance.Show("LongRunBundlePanel");
				}
			}
		});
	}
	
	/// <summary>
	/// Video Ads Actions
	/// </summary>
	public void OnVideoAdsClick() {
		SoundManager.Instance.PlaySFX("button");
		if (!ViewHandler.Instance.IsUIActionsPermitted()) {
			return;
		}
		
		LoadingOverlay.Show();

		// Offline shows connection lost; online asks for confirmation, and only the positive
		// answer starts the rewarded video.
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
			if (status != InternetStatus.Connected) {
				ViewHandler.Instance.Show("ConnectionLostPanel");
			} else {
				GenericDialog dialog = DialogBuilder.CreateDialog("CONFIRM_WATCH_ADS_FREE_GOLD_STRING", 
				                                                  DialogBuilder.DialogType.GENERIC_DIALOG);
				dialog.SetPositiveNegativeActions(OnConfirmWatchVideoAds, null);
			}
			LoadingOverlay.Hide();
		});
	}

	private void OnConfirmWatchVideoAds() {
		FyberAdsHelper.ShowAdsWithGoldReward("freeGoldPerDay", true);
	}

	/// <summary>
	/// Hides the ad button, then opens the reward panel and sets it up with the same reward key
	/// checked in OnShowEvent; setup is skipped if the panel is not found active.
	/// </summary>
	public void OnVideoAdsWatchComplete() {
		ShowVideoRewardsButton(false);
		ViewHandler.Instance.Show("GiveRewardPanel");

		GiveRewardScreen giveRewardScreen = (GiveRewardScreen) ViewHandler.Instance.FindActiveView("GiveRewardPanel");

		if (giveRewardScreen != null) {
			giveRewardScreen.Setup("RewardAds_Gold");
		}
	}
	
	public void OnMailClick() {
		SoundManager.Instance.PlaySFX("button");
		if (!ViewHandler.Instance.IsUIActionsPermitted() ) {
			return;
		}
		//Prevent opening mail while tutorial
		if (TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}
		
		if(PPLSDK.IsLoggedIn) {
			ViewHandler.Instance.Show("MailPanel");
		} else {
			ViewHandler.Instance.Show("ConnectFbPanel");
		}
	}
	
	public void OnFBConnectClick(){
		// Unlike the other buttons, this one checks only the tutorial and not
		// IsUIActionsPermitted.
		if (TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}
		
		SoundManager.Instance.PlaySFX("button");
		if(!PPLSDK.IsLoggedIn) {
			// to disable clicking connect again when click
			fbUIButton.isEnabled = false;

			Debug.Log("CONNECT BUTTON CLICKED");
			// The button stays disabled after a successful login and is re-enabled only on
			// failure; success is passed on with the world map as the target.
			SocialInitialization.Instance.FacebookLogin((bool success) => {
				if (success) {
					LoginResultAction.HandleResult(success, "LevelWorldMap");
				} else {
					// to enable clicking connect again if not success
					fbUIButton.isEnabled = true;
				}
			}, PELRODORAnalytics.FbLoginScreen.SettingScreen);
		} else {
			Debug.Log("LOGOUT BUTTON CLICKED");

			ViewHandler.Instance.Show("FbLogoutPanel");
		}
	}

    /// <summary>
    /// Plays the same clip both ways: forward from its start, or backward by moving the playhead to
    /// the end and setting speed to -1, then flips isShowLikePopup.
    /// </summary>
    public void OnFBLinkClick()
    {
        if (isShowLikePopup)
        {
            fbLikeAnim["LikePopupEnter"].speed = 1f;
        }
        else
        {
            fbLikeAnim["LikePopupEnter"].time = fbLikeAnim["LikePopupEnter"].length;
            fbLikeAnim["LikePopupEnter"].speed = -1f;
        }

        fbLikeAnim.Play("LikePopupEnter");

        isShowLikePopup = !isShowLikePopup;

    }

	public void OnLikeFacebook()
	{
		SoundManager.Instance.PlaySFX("button");
		
		likeUIButton.isEnabled = false;
		
		// The like button is disabled during the check and re-enabled in every branch of the
		// callback.
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
			if (status != InternetStatus.Connected) {
				ViewHandler.Instance.Show("ConnectionLostPanel");
				likeUIButton.isEnabled = true;
			} else {
				if (PPLSDK.IsLoggedIn) {
					likeUIButton.isEnabled = true;
					
					// to turn jpg button back to normal
					likeUIButton.SetState(UIButtonColor.State.Normal, true);
					
					Application.OpenURL(dncFanpageUrl);
				} else {
					GenericDialog dialog = DialogBuilder.CreateDialog("NOT_CONNECTED_TO_FACEBOOK_STRING", 
					                                                  DialogBuilder.DialogType.GENERIC_DIALOG);
					dialog.SetNeutralAction(null);	
					likeUIButton.isEnabled = true;
				}
			}
		});
	}

	public void OnMoreAppsClick() {
		SoundManager.Instance.PlaySFX("button");
		
		// The loading overlay is shown only on the connected branch and is not hidden in this
		// method.
		NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
			if (status != InternetStatus.Connected) {
				ViewHandler.Instance.Show("ConnectionLostPanel");
			} else {
				LoadingOverlay.Show();
				DNCChartboostController.ShowMoreApps(ChartboostSDK.CBLocation.HomeScreen);
			}
		});
	}

	public void VerifyUserLikedPage() {
		// Returns unless the player is logged in or has a valid session.
		if (!PPLSDK.IsLoggedIn && !PPLSDK.IsLoggedInWithValidSession) {
			return;
		}
		
		FB.API("v2.2/me/likes/YOUR_FANPAGE_ID", Facebook.HttpMethod.GET, delegate(FBResult result) {
			// The response text is parsed as a JSON object; two or more top-level entries count as
			// liked and switch the like sprite to the liked sprite. Fewer entries change nothing.
			object dict = Json.Deserialize(result.Text);
			IDictionary list = dict as IDictionary;
			
			int count = list.Count;
			
			if (count >= 2) {
				fbLikeButton.gameObject.SetActive(false);
				fbLikedButton.gameObject.SetActive(true);
				isPageLiked = true;
			}
		});
	}

	public void OnHelpClick() {
		SoundManager.Instance.PlaySFX("button");
		ViewHandler.Instance.Show("HelpPanel");
	}

	public void OnDailyQuestsClick() {
        // Leaves when UI actions are blocked or when a tutorial other than the quest button one is
        // running.
        if (!ViewHandler.Instance.IsUIActionsPermitted() || !TutorialPrelevel.Instance.IsNoTutorialOrIsAssignedTutorial(TutorialPrelevel.TutorialPreLevelType.QUESTBUTTON)) {
			return;
		}
		// The tutorial steps below run only while the quest button tutorial is the active one.
		if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.QUESTBUTTON) {
            int lastlevelUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
			TutorialPrelevel.Instance.HideHand (TutorialPrelevel.TutorialHandTarget.QUEST_BUTTON);

			TutorialPrelevelMascot.Instance.NextAction();
            // When the mascot leaves: at last unlocked level 9 the tutorial is saved as completed
            // and cleared; at level 12 the hand moves to the object named RedeemBtn and the
            // tutorial advances to the redeem step. Other levels do nothing.
            TutorialPrelevelMascot.Instance.SetMascotExitAction(() =>{
                if (lastlevelUnlocked == 9){
                    TutorialPrelevel.Instance.SaveCompletedTutorial(lastlevelUnlocked);
                    TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
                } else if (lastlevelUnlocked == 12){
					GameObject redeemBtn = GameObject.Find("RedeemBtn");
					TutorialPrelevel.Instance.ShowHandOn(redeemBtn.transform.position, TutorialPrelevel.TutorialHandTarget.QUEST_REDEEM_BUTTON, true);
                    TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.QUEST_REDEEM_BUTTON);
                }
            });
            TutorialPrelevelMascot.Instance.ExitMascot(3.5f);
        }

		SoundManager.Instance.PlaySFX("button");
        ViewHandler.Instance.Show("DailyQuestPanel");
	}

    public void OnLanguagesClick()
    {
        ViewHandler.Instance.Show("LanguagesPanel");

        SoundManager.Instance.PlaySFX("button");
    }

	public void OnEmailFeedBackClick()
	{
		SoundManager.Instance.PlaySFX("button");

		// The analytics feedback screen opens only in release builds; the feedback email is sent
		// in every build.
		if (AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.GetAnalytics().OpenGameFeedback();
		}

		PPLSDK.SendFeedbackViaEmail ("support@gamestudio.example", "Feedback");
	}

	#endregion

	/// <summary>
	/// Sets global heart limits from permanent boosters: 8 heart slots with the max-heart booster,
	/// else 5; heart cooldown 15 * 60 = 900 with the faster-cooldown booster, else 30 * 60 = 1800.
	/// </summary>
	private void CheckAndSetPermanentBoosters(){
		string boosterKeyString = "PlusMaxHeart";
		if (PlayerInventory.HasPermanentBooster(boosterKeyString)) {
			PPLSDKConfig.inst.HeartSlot = 8;
		} else {
			PPLSDKConfig.inst.HeartSlot = 5;
		}
		
		boosterKeyString = "FasterHeartCooldown";
		if(PlayerInventory.HasPermanentBooster(boosterKeyString)) {
			PPLSDKConfig.inst.HeartCooldown = 15 * 60;
		} else {
			PPLSDKConfig.inst.HeartCooldown = 30 * 60;
		}
	}

	/// <summary>
	/// Recomputes debugMode and the full-heart flag, then shows the add-life button as enabled only
	/// when hearts are not full.
	/// </summary>
	private void CheckHeartAvailability() {
		debugMode = UserItemHandler.GetInstance().Controller == null;
		isHeartFull = ProfileDataSystem.Instance.HasFullHearts();
		
		ChangeAddLifeSprite(!isHeartFull);
		heartCountLabel.text = ProfileDataSystem.Instance.GetHeartCount(true).ToString();
	}

	private void ChangeAddLifeSprite(bool isActive) {
		addLifeActiveButton.SetActive (isActive);
		addLifeDisabledButton.SetActive (!isActive);
	}
    private void UpdateQuest() {
        QuestsManager.Instance.UpdateActiveQuests();
		UpdateQuestCounter ();
    }
    /// <summary>
    /// The quest button hides when there are no quests or the last unlocked level is below 9, e.g.
    /// level 8 with 3 quests stays hidden. The complete-quest indicator is set either way.
    /// </summary>
    private void UpdateQuestCounter()
    {
        int totalAmountOfQuests = QuestsManager.Instance.GetNumberOfQuests();
		int lastlevelUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
        if (totalAmountOfQuests == 0 || lastlevelUnlocked < 9)
        {
			dailyQuestsButton.gameObject.SetActive(false);
        }
        else{
			dailyQuestsButton.gameObject.SetActive(true);
            dailyQuestsNumber.text = totalAmountOfQuests.ToString();
        }
        questCompleteIndicator.SetActive(QuestsManager.Instance.IsAvailableCompleteQuest());
    }

	private void UpdateTorchCounter() {
		torchCountLabel.text = DNCPlayerDataHandler.Instance.GetTorchValue().ToString();

	}


	private void OnGoldChanged() {
		int goldCount = ProfileDataSystem.Instance.GetGoldCount();
		// Formats with digit grouping and at least one digit, e.g. 1234567 becomes "1,234,567"
		// under a culture using commas, and 0 becomes "0".
		string goldString = goldCount.ToString("#,##0");
		goldLabel.text = goldString;
	}

	/// <summary>
	/// Hides the timer with full hearts; otherwise shows minutes and seconds, with the seconds part
	/// shown one higher than the TimeSpan value, e.g. 2 minutes 14 seconds shows "02" and "15".
	/// </summary>
	private void UpdateHeartRefillTime() {
		if (debugMode) {
			return;
		}

		if(ProfileDataSystem.Instance.HasFullHearts()) {
			heartTimerView.Hide();
		} else {
			TimeSpan heartRefillTime = ProfileDataSystem.Instance.GetNextHeartRefillTime();
			
			string minutesString = heartRefillTime.Minutes.ToString("00");
			string secondsString = (heartRefillTime.Seconds+1).ToString("00");
			heartTimerView.Show();
			heartTimerView.SetTime(minutesString,secondsString);
		}
	}


	/// <summary>
	/// The label is set to the number of requests returned to the asynchronous callback.
	/// </summary>
	private void UpdateMessageCounter() {
		PPLSDK.RequestCenter.GetMessage(delegate(List<Request> reqs) {
			messageCountLabel.text = reqs.Count.ToString();	
		});
	}

	/// <summary>
	/// Loads saved music and sound settings into the toggles, applies the matching volumes, and
	/// only then attaches the toggle handlers.
	/// </summary>
	private void UpdateToggleDisplays() {
		bool musicOn = UserSettings.Instance.IsMusicOn();
		bool soundEffectsOn = UserSettings.Instance.IsSoundEffectsOn();
		
		musicToggle.SetValue(musicOn);
		soundToggle.SetValue(soundEffectsOn);
		
		UpdateSoundManagerBGM();
		UpdateSoundManagerSFX();
		
		musicToggle.SetToggleActions(OnMusicToggleOn, OnMusicToggleOff);
		soundToggle.SetToggleActions(OnSoundToggleOn, OnSoundToggleOff);
	}

	/// <summary>
	/// Volume is all or nothing, 1.0 when the toggle is checked and 0.0 when it is not.
	/// </summary>
	private void UpdateSoundManagerSFX() {
		if (soundToggle.IsChecked()) {
			SoundManager.Instance.SFXVolume = 1.0f;
		} else {
			SoundManager.Instance.SFXVolume = 0.0f;
		}
	}

	private void UpdateSoundManagerBGM() {
		if (musicToggle.IsChecked()) {
			SoundManager.Instance.BGMVolume = 1.0f;
		} else {
			SoundManager.Instance.BGMVolume = 0.0f;
		}
	}
	
	/// <summary>
	/// Each toggle handler saves the setting, plays the click and then applies the volume, so the
	/// click plays at the volume in effect before the change.
	/// </summary>
	public void OnMusicToggleOn() {
		UserSettings.Instance.SetMusicToggle(true);
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerBGM();
	}

	public void OnMusicToggleOff() {
		UserSettings.Instance.SetMusicToggle(false);
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerBGM();
	}
	
	public void OnSoundToggleOn(){
		UserSettings.Instance.SetSoundToggle(true);
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerSFX();
	}
	
	public void OnSoundToggleOff() {
		UserSettings.Instance.SetSoundToggle(false);
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerSFX();
	}

	/// <summary>
	/// Restarts both tweens from their start, so each hint plays the full position and color
	/// animation.
	/// </summary>
	private void PlayPromoHint() {
		bundleButtonTweenPos.ResetToBeginning();
		bundleButtonTweenPos.enabled = true;

		bundleButtonTweenColor.ResetToBeginning();
		bundleButtonTweenColor.enabled = true;
	}

    private void RepositionGrid()
    {
        this.popupIconGrid.Reposition();
    }

	/// <summary>
	/// Tutorial state after the free gold dialog: only the gold button stays enabled; mail and
	/// settings hide, the shop is disabled and add-life shows as disabled.
	/// </summary>
	public void FreeGoldDialogClicked(Parameters goldParams){
		//special case for tutorial
		ChangeAddLifeSprite(false);
		mailButton.gameObject.SetActive(false);
		settingsButton.gameObject.SetActive(false);
		shopButton.isEnabled = false;
		addGoldButton.isEnabled = true;
	}
	
	/// <summary>
	/// After free gold is taken the focus moves from the gold button to the shop button.
	/// </summary>
	public void FreeGoldTaken(){
		//special case for tutorial
		ChangeAddLifeSprite(false);
		mailButton.gameObject.SetActive(false);
		settingsButton.gameObject.SetActive(false);
		shopButton.isEnabled = true;
		addGoldButton.isEnabled = false;
	}
	
	/// <summary>
	/// Restores the buttons hidden by the two tutorial steps above, with add-life following the
	/// real heart state.
	/// </summary>
	public void BoosterInShopClicked(){
		//special case for tutorial
		CheckHeartAvailability ();
	    mailButton.gameObject.SetActive(true);
		settingsButton.gameObject.SetActive(true);
		shopButton.isEnabled = true;
		addGoldButton.isEnabled = true;
	}

	/// <summary>
	/// Only during the starter package tutorial: shows and enables the bundle button, starts its
	/// effect if one exists, and hides the other buttons until OnPromoBundleClick restores them.
	/// </summary>
	public void StartButtonPromoEffect(){
        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.STARTERPACKAGE)
        {
			SetBundleButtonActive(true);
            ShowBundleEffect bundleEffect = bundleButton.GetComponentInChildren<ShowBundleEffect>();
            if (bundleEffect != null)
            {
                bundleEffect.StartEffect();
            }
            UIButton bundleBtn = bundleButton.GetComponent<UIButton>();
            if (bundleBtn != null)
            {
                bundleBtn.isEnabled = true;
            }

			SetButtonsActive(false);

        }
	}

	/// <summary>
	/// Shows or hides mail and settings, enables or disables shop and gold, and sets the add-life
	/// sprite to the same value regardless of hearts.
	/// </summary>
	public void SetButtonsActive(bool active){
        //special case for tutorial
        ChangeAddLifeSprite(active);
        mailButton.gameObject.SetActive(active);
        settingsButton.gameObject.SetActive(active);
        shopButton.isEnabled = active;
		addGoldButton.isEnabled = active;
    }
}
