/*
 * Offers to unlock a chapter gate for gold instead of collecting the remaining torches.
 * UpdateDisplay must be called after the panel is shown to set the gate level and price. A
 * successful purchase reports the level completed and reloads the world map. While the gold-store
 * tutorial is running the popup cannot be closed until the buy button is tapped.
 */
using UnityEngine;

public class BuyAllTorchScreen : View {

	[SerializeField]
	private UILabel playerGoldAmountLabel;
	[SerializeField]
	private UILabel goldPriceLabel;
	[SerializeField]
	private GameObject purchaseButtonObject;

	private int chapterGateLevel;
	private int requiredGoldToUnlock;

	/// <summary>
	/// While true, Hide returns early so the tutorial's buy step cannot be skipped.
	/// </summary>
	private bool hasTutorial = false;

	/// <summary>
	/// Gold per missing torch; the product is rounded up.
	/// </summary>
	private float priceMultiplier = 0.5f;

	void Start () {
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}

	void OnDestroy() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}

	private void OnGoldChanged() {
		playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
	}

	public void UpdateDisplay(int chapterGateLevel) {
		this.chapterGateLevel = chapterGateLevel;

		int remainingTorchesDiff = LevelProgressionManager.Instance.GetNumKeysLeft(this.chapterGateLevel);
		UpdateRequiredGoldToUnlock();
		playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
		goldPriceLabel.text = requiredGoldToUnlock.ToString();

		hasTutorial = false;
		if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE) {
			hasTutorial = true;
			TutorialPrelevel.Instance.ShowHandOn(purchaseButtonObject, TutorialPrelevel.TutorialHandTarget.BUYTORCH_BUTTON);
		}
	}

	private void UpdateRequiredGoldToUnlock() {
		int currentChapterTorchLimit = ChapterGateScreen.GetTorchLimitByGateLevel(this.chapterGateLevel);
		int currentTorchCount = ChapterGateScreen.GetCurrentTorchCount();
		int remainingDiff = currentChapterTorchLimit - currentTorchCount;
		// Example: a limit of 40 with 15 torches leaves 25, and 25 * 0.5 = 12.5 rounds up to 13
		// gold. A count at or above the limit gives 0 or less.
		this.requiredGoldToUnlock = Mathf.CeilToInt(remainingDiff * priceMultiplier);
	}

	public void OnBuyButtonClicked() {
		SoundManager.Instance.PlaySFX("button");
		// The tutorial is marked complete before the gold check, so it ends even when the player
		// cannot afford the unlock.
		if (hasTutorial || TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE) {
			hasTutorial = false;
			TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.BUYTORCH_BUTTON);
			TutorialPrelevel.Instance.SaveCompletedTutorial("goldstore");
			TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
		}
		if (ProfileDataSystem.Instance.HasEnoughGold(requiredGoldToUnlock)) {
			// Gold is removed with a purchase reason before any analytics or progression calls.
			ProfileDataSystem.Instance.RemoveGold(requiredGoldToUnlock, GoldReason.PURCHASE_TRANSACTION);

            if (AnalyticsManager.IsReleaseBuild)
            {
                AnalyticsManager.Instance.MonetezationGetItem(PELRODORAnalytics.ItemId.TorchKey.ToString());
                AnalyticsManager.Instance.GetAnalytics().ChapterGateUnlock(PELRODORAnalytics.GateUnlockMethod.PurchasedTorch);
            }
            UserProgressHandler.GetInstance().Controller.ClearLotto();
			QuestsManager.Instance.ReportQuestEvent(QuestCounter.CountingType.UNLOCK_CHAPTER_GATE, 1);
			// The gate unlock is recorded through level progression, and then the world map is
			// reloaded.
			LevelProgressionManager.Instance.ReportLevelCompleted();
			LoadingManager.LoadScene("LevelWorldMap");
			Debug.Log("Bought! ChapterGate Unlocked!");
		} else {
			ShowGoldStorePanel();
            
            	// The selection event is recorded on every shortage, without the release-build
            	// check used on the success path.
            	AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.TorchKey.ToString());
            
		}
	}

	private void ShowGoldStorePanel() {
		if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING")) {
			ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
		} else {
			ViewHandler.Instance.Show("GetMoreGoldPanel");
		}
	}

	public void OnCloseButtonClicked() {
		Hide();
		SoundManager.Instance.PlaySFX("button");
	}

	public override void OnShowEvent() {
		base.OnShowEvent();
		SoundManager.Instance.PlaySFX("popup_in");
	}

	public override void Hide() {
		if(hasTutorial) {
			return;
		}
		base.Hide();
		SoundManager.Instance.PlaySFX("popup_out");
	}
}
