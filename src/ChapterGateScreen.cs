/*
 * Shows a chapter gate's torch progress and the ways to finish it: asking friends, watching an ad,
 * quests, or buying the remaining torches with gold. Static helpers keep the torch count in
 * ItemStorage and post ON_PLAYER_TORCH_UPDATED; this screen observes that event to refresh itself.
 * The other gate screens read the same limits and count. When the count reaches the gate's limit,
 * the screen swaps itself for the completed-gate panel.
 */
using FyberPlugin;
using UnityEngine;

public class ChapterGateScreen : View {
	public const string CHAPTER_GATE_TORCH_KEY = "CHAPTER_GATE_TORCH_COUNT";

	[SerializeField]
	private UILabel unlockPriceLabel;
	[SerializeField]
	private LocalizedLabel fbLabel;
	[SerializeField]
	private GameObject lockedGate;
	[SerializeField]
	private GameObject unlockedGate;
	[SerializeField]
	private LocalizedLabel torchCountLabel;
	[SerializeField]
	private UILabel torchObjectiveCountLabel;
	[SerializeField]
	private UIProgressBar torchProgressBar;
	private int chapterGateLevel;
	private bool isPressed;

	private string CONNECT_STRING = "FB_CONNECT_BUTTON_STRING";
	private string UNLOCK_CHAPTER_ASK_STRING = "UNLOCK_CHAPTER_ASK_STRING";
	/// <summary>
	/// Overwritten by UpdateGoldUnlockPrice on every refresh.
	/// </summary>
	private int requiredGoldToUnlock = 12;
	private float priceMultiplier = 0.5f;

	private void Start() {
		// Any torch change made through the static helpers, including the F1 and F2 keys below,
		// comes back here through this observer.
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_TORCH_UPDATED, UpdateChapterGate);
	}

	private void OnDestroy() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_TORCH_UPDATED, UpdateChapterGate);
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.F1)) {
			// F1 adds one torch and F2 removes one. Each also posts the torch event, so the
			// counters end up refreshed twice.
			AddCurrentTorchCount(1);
			UpdateTorchCounters();
		}

		if (Input.GetKeyDown(KeyCode.F2)) {
			DeductCurrentTorchCount(1);
			UpdateTorchCounters();
		}
	}

	private void UpdateChapterGate() {
		UpdateGoldUnlockPrice();
		UpdateTorchCounters();
		int torchLimit = ChapterGateScreen.GetTorchLimitByGateLevel(chapterGateLevel);
		int currentTorchCount = ChapterGateScreen.GetCurrentTorchCount();
		// Example: with a limit of 20, reaching 20 torches opens the completed panel and hides
		// this screen.
		if (currentTorchCount >= torchLimit) {
			ViewHandler.Instance.Show("NewChapterGateCompletedPanel");
			Hide();
		}
	}

	public override void OnShowEvent() {
		base.OnShowEvent();
		// The gate level is re-read on each show before the first refresh.
		chapterGateLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		UpdateChapterGate();
	}

	public override void OnHideEvent() {
		base.OnHideEvent();
	}

	public override void Hide() {
		base.Hide();
		SoundManager.Instance.PlaySFX("button");
	}

	private void IsConnectedToFacebook(bool isConnected) {
		fbLabel.FormatText(isConnected ? UNLOCK_CHAPTER_ASK_STRING : CONNECT_STRING);
	}

	public void OnCloseButtonClicked() {
		Hide();
	}

	public void OnFacebookButtonClicked() {
		if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE) {
			return;
		}
		SoundManager.Instance.PlaySFX("button");
		Debug.LogWarning("Ask Friends Button Clicked");
		if (PPLSDK.IsLoggedIn) {
			// The gate level is passed along with the map-piece request.
			PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, OnSendMapRequestCallback,chapterGateLevel);
            if (AnalyticsManager.IsReleaseBuild)
            {
                AppsFlyerUtil.TrackRequestGate();
                AnalyticsManager.Instance.GetAnalytics().RequestForTorch();
            }
		} else {
			ViewHandler.Instance.Show("ConnectFbPanel");
		}
	}

    private void OnSendMapRequestCallback(bool success)
    {
        AnalyticsManager.Instance.ViralitySendPassportRequest();
    }

	public void OnPurchaseUnlockClicked() { 
		SoundManager.Instance.PlaySFX("button");
		ViewHandler.Instance.Show("BuyAllTorchPanel");
		BuyAllTorchScreen buyAllTorchScreen = (BuyAllTorchScreen)ViewHandler.Instance.GetActiveView();
		buyAllTorchScreen.UpdateDisplay(chapterGateLevel);
	}

	public void OnQuestButtonClicked() {
		SoundManager.Instance.PlaySFX("button");
		ViewHandler.Instance.Show("DailyQuestPanel");
	}

	public void OnWatchVideoAdsClicked() {
		SoundManager.Instance.PlaySFX("button");
		GenericDialog dialog = DialogBuilder.CreateDialog("CONFIRM_WATCH_ADS_HALF_SEARCH_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
		dialog.SetPositiveNegativeActions(OnConfirmWatchVideoAds, null);
	}

	private void OnConfirmWatchVideoAds() {
		if (AnalyticsManager.IsReleaseBuild) {
		 	AnalyticsManager.Instance.GetAnalytics().WatchTorchAds();
		}
		// The "searchTorch" placement is requested with its gate-key reward flag set to true.
		FyberAdsHelper.ShowAdsWithGateKeyReward("searchTorch", true);
	}

	private void UpdateGoldUnlockPrice() {
		// The limit here comes from UnlockChapterScreen's lookup, while the counters use this
		// class's own lookup.
		int torchLimit = UnlockChapterScreen.GetTorchLimitByGateLevel(chapterGateLevel);
		int currentTorchCount = GetCurrentTorchCount();
		int remainingDiff = torchLimit - currentTorchCount;
		requiredGoldToUnlock = Mathf.CeilToInt(remainingDiff * priceMultiplier);

		unlockPriceLabel.text = requiredGoldToUnlock.ToString();
	}

	private void UpdateTorchCounters() {
		int torchLimit = ChapterGateScreen.GetTorchLimitByGateLevel(chapterGateLevel);
		int currentTorchCount = ChapterGateScreen.GetCurrentTorchCount();
		string localString = Localization.Get("TORCH_COUNTER_STRING");
		if (currentTorchCount == 1) {
			localString = localString.Replace("es", string.Empty);
		}		
		torchCountLabel.FormatText(localString, currentTorchCount);
		torchObjectiveCountLabel.text = torchLimit.ToString();
		// Example: 5 of 20 torches gives 0.25. Every limit from GetTorchLimitByGateLevel is at
		// least 20, so the divisor is never zero.
		torchProgressBar.value = (float)currentTorchCount / (float)torchLimit;
		bool foregroundBarActive = currentTorchCount > 0 ? true : false;
		// The foreground child is hidden at zero torches and shown once any torch is held.
		torchProgressBar.transform.FindChild("Foreground").gameObject.SetActive(foregroundBarActive);
	}

	public static bool IsChapterCompleted() {
		int lastLevelPassed = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		int currentRequiredLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		// A last unlocked level above 10000 that equals the current level always counts as not
		// completed.
		if (lastLevelPassed > 10000 && lastLevelPassed == currentRequiredLevel) {
			return false;
		}
		// Example: a last unlocked level of 25 with current level 10001 returns true; with current
		// level 10002 it returns false, because that case needs 41 or more.
		if (lastLevelPassed >= 21 && currentRequiredLevel == 10001) {
			return true;
		}
		if (lastLevelPassed >= 41 && currentRequiredLevel == 10002) {
			return true;
		}
		if (lastLevelPassed >= 61 && currentRequiredLevel == 10003) {
			return true;
		}
		if (lastLevelPassed >= 81 && currentRequiredLevel == 10004) {
			return true;
		}
		return false;
	}

	public static bool IsTorchLimitMet(int chapterGateLevel) {
		int currentTorch = GetCurrentTorchCount();
		int limitTorch = GetTorchLimitByGateLevel(chapterGateLevel);
		return currentTorch >= limitTorch;
	}

	/// <summary>
	/// Both helpers post the torch event after changing storage, so every observer refreshes.
	/// </summary>
	public static void AddCurrentTorchCount(int value) {
		ItemStorage.Instance.AddIntValue(ItemStorage.ItemInventoryType.Torch, value);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TORCH_UPDATED);
	}

	public static void DeductCurrentTorchCount(int value) {
		ItemStorage.Instance.DeductIntValue(ItemStorage.ItemInventoryType.Torch, value);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TORCH_UPDATED);
	}

	public static int GetCurrentTorchCount() {
		return ItemStorage.Instance.GetIntValue(ItemStorage.ItemInventoryType.Torch);
	}

	/// <summary>
	/// Unlisted levels, including 10001, fall back to the CH1 key.
	/// </summary>
	public static string GetTorchCountKeyByGateLevel(int gateLevel) {
		string gateKey;
		switch (gateLevel) {
			case 10002:				
				gateKey = "CURRENT_TORCH_COUNT_CH2_KEY";
				break;
			case 10003:				
				gateKey = "CURRENT_TORCH_COUNT_CH3_KEY";
				break;
			case 10004:				
				gateKey = "CURRENT_TORCH_COUNT_CH4_KEY";
				break;
			case 10005:				
				gateKey = "CURRENT_TORCH_COUNT_CH5_KEY";
				break;
			case 10001:			
			default:				
				gateKey = "CURRENT_TORCH_COUNT_CH1_KEY";
				break;
		}
		return gateKey;
	}

	/// <summary>
	/// Limits rise by 20 per gate: 10001 and any unlisted level give 20, and 10005 gives 100.
	/// </summary>
	public static int GetTorchLimitByGateLevel(int gateLevel) {
		int torchesLimit;
		switch (gateLevel) {
			case 10002:
				torchesLimit = 40;
				break;
			case 10003:
				torchesLimit = 60;
				break;
			case 10004:
				torchesLimit = 80;
				break;
			case 10005:
				torchesLimit = 100;
				break;
			case 10001:			
			default:
				torchesLimit = 20;
				break;
		}
		return torchesLimit;
	}
}
