/*
 * Runs the booster shop popup. Each show rebuilds the permanent and in-game booster rows from
 * inventory, gold and unlock levels. Each buy button then does one of three things: reports a
 * locked level, opens the shared ShopInfoPanel keyed by the booster's string id, or falls back to
 * the gold store after a connectivity check. The booster ids, prices and unlock levels appear both
 * in SetShopInventory and in the click handlers, so the two places must agree. A prelevel booster
 * tutorial can take over the screen: SetShopInventory picks the highlighted row, Update keeps the
 * hand on its button, and withTutorial blocks closing until a booster is clicked or the screen
 * hides.
 */
using UnityEngine;

public class ShopScreen : View 
{
	[SerializeField]
	private GameObject itemShop;
	[SerializeField]
	private ShopViewContainer[] permanentBoosterViews;
	[SerializeField]
	private ShopViewContainer[] ingameBoosterViews;
	[SerializeField]
	private UIScrollView scrollView;

	/// <summary>
	/// Buy button of the in-game booster row picked by the tutorial; Update places the tutorial
	/// hand on it every frame.
	/// </summary>
	private GameObject tutorialObject;
	/// <summary>
	/// True while the prelevel booster tutorial drives the screen; set in SetShopInventory, cleared
	/// on hide, by a booster click, or when the player lacks gold for the highlighted booster.
	/// </summary>
	private bool withTutorial = false;

	void OnEnable()
	{
		SoundManager.Instance.PlaySFX("big_popup_in", 0, 1);
	}

	void Start()
	{
		// Hides the shop when the tutorial's shop-clicked event is posted; the matching removal is
		// in OnDestroy.
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP, TutorialInShopClicked);
	}

	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP, TutorialInShopClicked);
	}

	void Update()
	{
		// Both checks are needed: withTutorial can be true while no row matched the tutorial type,
		// and tutorialObject is null after the state is cleared.
		if (withTutorial && tutorialObject != null)
		{
			// Passes the button's current world position each frame so the hand stays over it.
			TutorialPrelevel.Instance.UpdateHandOn(tutorialObject.transform.position, TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUY_BUTTON);
		}
	}

	public override void OnShowEvent ()
	{
		base.OnShowEvent ();
		// Rows are rebuilt on every show so purchases, gold and tutorial state are current.
		SetShopInventory();

		if (AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.GetAnalytics().ViewPlace(Analytics.ScreenType.PermaShopScreen, Analytics.ScreenType.MapScreen);
		}
	}
	
	public override void OnHideEvent ()
	{
		base.OnHideEvent ();
		// Clearing both stops Update from moving the hand and lets the close button work; the next
		// show sets them again in SetShopInventory.
		withTutorial = false;
		tutorialObject = null;
	}

	public override void Hide ()
	{
		base.Hide ();
		// Fades the scroll view to alpha 0 over 0.1 seconds.
		TweenAlpha.Begin (scrollView.gameObject, 0.1f, 0);
		SoundManager.Instance.PlaySFX("big_popup_out", 0, 1);
	}

	public void OnCloseButtonClick ()
	{
		// The close button does nothing while the tutorial is active, so a booster click is the
		// way forward.
		if (withTutorial)
			return;

		Hide ();
		SoundManager.Instance.PlaySFX ("button", 0, 1);
	}

	public void ShowGoldStorePanel()
	{
		// The overlay covers the screen during the asynchronous check and is hidden in the
		// callback after whichever status came back.
		LoadingOverlay.Show();
		NetworkChecker.Instance.CheckConnectivity(delegate(InternetStatus status){
			switch(status)
			{
			// Connected players see the first-time buyer offer while that bundle is available,
			// otherwise the regular gold panel.
			case InternetStatus.Connected:
				if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
				{
					ViewHandler.Instance.Show ("1stTimeBuyerOfferPanel");
				}
				else
				{
					ViewHandler.Instance.Show("GetMoreGoldPanel");
				}
				break;
			case InternetStatus.BadInternet:
				var genericDialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
				genericDialog.SetNeutralAction(null);
				break;
			case InternetStatus.NoConnectivity:
				// This reuses the genericDialog variable declared in the previous case, because
				// all sections of a C# switch share one scope.
				genericDialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
				genericDialog.SetNeutralAction(null);
				break;
			}
			LoadingOverlay.Hide();
		});
	}

	public void OnAxeClick()
	{
		// Level gate example: with last unlocked level 10 and threshold 14 the player hears the
		// locked sound and gets "Play level 14 to unlock."; at 14 or above the gold check runs.
		// The threshold must match unlockedLevels in SetShopInventory.
		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
		int boosterUnlockedLevel = 14;
		if (lastUnlockedLevel < boosterUnlockedLevel)
		{
			SoundManager.Instance.PlaySFX("button_locked", 0, 1);
			var genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG);
			genericDialog.SetMessageWithText("Play level " + boosterUnlockedLevel + " to unlock.");
			genericDialog.SetNeutralAction(delegate {});
			return;
		}

		// 10 gold is the in-game booster price from ingamePrices. With enough gold, ShopInfoPanel
		// opens as a purchase view for this key; otherwise the gold store flow starts.
		if (ProfileDataSystem.Instance.HasEnoughGold(10))
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ViewHandler.Instance.Show("ShopInfoPanel");
			// The cast assumes Show made ShopInfoPanel the active view; any other view type there
			// would throw InvalidCastException.
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("InGameBoosterDestroyObstacle");
		}
		else
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ShowGoldStorePanel();
		}
	}

	public void OnAreaBombClick()
	{
		// The hand is hidden before the level gate, so it disappears even when this booster is
		// still locked.
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUY_BUTTON);
		
		// Tutorial state is cleared here only when the tutorial type is AREABOMB, whatever
		// withTutorial holds; the other booster handlers test withTutorial instead.
		if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.AREABOMB)
		{
			withTutorial = false;
			tutorialObject = null;
			SoundManager.Instance.PlaySFX("button", 0, 1);
		}

		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
		int boosterUnlockedLevel = 23;
		if (lastUnlockedLevel < boosterUnlockedLevel)
		{
			SoundManager.Instance.PlaySFX("button_locked", 0, 1);
			var genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG);
			genericDialog.SetMessageWithText("Play level " + boosterUnlockedLevel + " to unlock.");
			genericDialog.SetNeutralAction(delegate {});
			return;
		}

		if (ProfileDataSystem.Instance.HasEnoughGold(10))
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("InGameBoosterWhirlwind");
		}
		else
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ShowGoldStorePanel();
		}
	}

	public void OnLineBombCLick()
	{
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUY_BUTTON);
		
		// Clearing withTutorial re-enables the close button once a booster is chosen.
		if (withTutorial)
		{
			withTutorial = false;
			tutorialObject = null;
			SoundManager.Instance.PlaySFX("button", 0, 1);
		}

		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
		int boosterUnlockedLevel = 26;
		if (lastUnlockedLevel < boosterUnlockedLevel)
		{
			SoundManager.Instance.PlaySFX("button_locked", 0, 1);
			var genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG);
			genericDialog.SetMessageWithText("Play level " + boosterUnlockedLevel + " to unlock.");
			genericDialog.SetNeutralAction(delegate {});
			return;
		}

		if (ProfileDataSystem.Instance.HasEnoughGold(10))
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("InGameBoosterLimestone");
		}
		else
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ShowGoldStorePanel();
		}
	}

	public void OnColorBombClick()
	{
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUY_BUTTON);
		
		if (withTutorial)
		{
			withTutorial = false;
			tutorialObject = null;
			SoundManager.Instance.PlaySFX("button", 0, 1);
		}

		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel ();
		int boosterUnlockedLevel = 29;
		if (lastUnlockedLevel < boosterUnlockedLevel)
		{
			SoundManager.Instance.PlaySFX("button_locked", 0, 1);
			var genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG);
			genericDialog.SetMessageWithText("Play level " + boosterUnlockedLevel + " to unlock.");
			genericDialog.SetNeutralAction(delegate {});
			return;
		}

		if (ProfileDataSystem.Instance.HasEnoughGold(10))
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("InGameBoosterMagicdust");
		}
		else
		{
			SoundManager.Instance.PlaySFX("button", 0, 1);
			ShowGoldStorePanel();
		}
	}

	public void OnPlusMaxHeartClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);

		// Permanent boosters have no level gate; 60 matches this booster's entry in
		// SetShopInventory's prices.
		if (ProfileDataSystem.Instance.HasEnoughGold(60))
		{
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("PlusMaxHeart");
		}
		else
		{
			ShowGoldStorePanel();
		}
	}

	public void OnFasterHeartCooldownClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);

		if (ProfileDataSystem.Instance.HasEnoughGold(60))
		{
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("FasterHeartCooldown");
		}
		else
		{
			ShowGoldStorePanel();
		}
	}

	public void OnLongerConnectRangeClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);

		// 120 gold matches LongerConnectRange's entry in SetShopInventory's prices.
		if (ProfileDataSystem.Instance.HasEnoughGold(120))
		{
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("LongerConnectRange");
		}
		else
		{
			ShowGoldStorePanel();
		}
	}

	public void OnClickVIPPassClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);

		// VIPPass is not among the permanent rows built in SetShopInventory, so its price appears
		// only here.
		if (ProfileDataSystem.Instance.HasEnoughGold(60))
		{
			ViewHandler.Instance.Show("ShopInfoPanel");
			var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
			view.UpdateDisplay("VIPPass");
		}
		else
		{
			ShowGoldStorePanel();
		}
	}

	/// <summary>
	/// Opens ShopInfoPanel for a key and marks it as an info panel. The buy handlers open the same
	/// panel without MarkAsInfoPanel.
	/// </summary>
	private void ShowShopInfoPanel(string infoKey)
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ViewHandler.Instance.Show("ShopInfoPanel");
		var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
		view.UpdateDisplay(infoKey);
		view.MarkAsInfoPanel();
	}

	public void OnBoosterAxeInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ShowShopInfoPanel("InGameBoosterDestroyObstacle");
	}

	public void OnBoosterWhirlwindInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ShowShopInfoPanel("InGameBoosterWhirlwind");
	}

	public void OnBoosterLimestoneInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ShowShopInfoPanel("InGameBoosterLimestone");
	}

	public void OnBoosterMagicDustInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ShowShopInfoPanel("InGameBoosterMagicdust");
	}

	public void OnPlusMaxHeartInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ViewHandler.Instance.Show("ShopInfoPanel");
		var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
		view.UpdateDisplay("PlusMaxHeart");
		view.MarkAsInfoPanel();
	}

	public void OnLongerConnectRangeInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ViewHandler.Instance.Show("ShopInfoPanel");
		var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
		view.UpdateDisplay("LongerConnectRange");
		view.MarkAsInfoPanel();
	}

	public void OnFasterHeartCooldownInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ViewHandler.Instance.Show("ShopInfoPanel");
		var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
		view.UpdateDisplay("FasterHeartCooldown");
		view.MarkAsInfoPanel();
	}

	public void OnVIPPassInfoClick()
	{
		SoundManager.Instance.PlaySFX("button", 0, 1);
		ViewHandler.Instance.Show("ShopInfoPanel");
		var view = (ShopInfoScreen) ViewHandler.Instance.GetActiveView();
		view.UpdateDisplay("VIPPass");
		view.MarkAsInfoPanel();
	}

	public void SetShopInventory()
	{
		// Tutorial state is re-read on each build; the in-game loop below may switch it off again.
		withTutorial = TutorialPrelevel.Instance.HasTutorial();
		// Scrolling is turned back on here because a tutorial build switches it off.
		scrollView.enabled = true;
		// Permanent Boosters
		string[] infoKeys = new string[3] { "PlusMaxHeart", "LongerConnectRange", "FasterHeartCooldown" };
		int[] prices = new int[3] { 60, 120, 60 };		
		for (int i = 0; i < permanentBoosterViews.Length; i++)
		{
			bool isPurchased = PlayerInventory.HasPermanentBooster(infoKeys[i]);
			permanentBoosterViews[i].SetupView(prices[i], isPurchased);
			if (withTutorial)
				permanentBoosterViews[i].DisableButtonsForTutorial();
		}

		// Ingame Boosters
		int[] ingamePrices = new int[4] { 10, 10, 10, 10 };
		string[] ingameBoosterKeys = new string[4] { "InGameBoosterDestroyObstacle",
													 "InGameBoosterWhirlwind",
													 "InGameBoosterLimestone",
													 "InGameBoosterMagicdust" };
		// Each in-game array is indexed by position in ingameBoosterViews, so view order must
		// match and the view array can hold at most four entries.
		int[] unlockedLevels = new int[4] { 14, 23, 26, 29 };
		int currentGold = ProfileDataSystem.Instance.GetGoldCount();
		for (int i = 0; i < ingameBoosterViews.Length; i++)
		{
			bool isActiveTutorial = true;
			if (withTutorial)
			{
				// The tutorial type's integer value is compared with the row index, so the enum
				// order must follow the view order; non-matching rows get isActiveTutorial false.
				isActiveTutorial = i == (int) TutorialPrelevel.Instance.TutorialType;
				if (isActiveTutorial)
				{
					// Example: highlighted row at price 10 with 5 gold stops the tutorial. From
					// then on withTutorial is false, so later rows keep their buttons and no hand
					// is shown.
					if (currentGold < ingamePrices[i])
					{ // User gold is not enough
						withTutorial = false;
						TutorialPrelevel.Instance.ForceStopBoosterTutorials();
					}
				}
			}
			ingameBoosterViews[i].SetupIngameBooster(ingamePrices[i],
													 ingameBoosterKeys[i],
													 unlockedLevels[i]);
			if (withTutorial)
			{
				if (isActiveTutorial)
				{
					// The highlighted row gets the hand, scrolling is frozen so the button keeps
					// its place, and its info button is turned off; every other row has its
					// buttons disabled.
					tutorialObject = ingameBoosterViews[i].GetButton();
					TutorialPrelevel.Instance.ShowHandOn(tutorialObject.transform.position, TutorialPrelevel.TutorialHandTarget.DRAGONSHOP_BUY_BUTTON, false);
					scrollView.enabled = false;
					ingameBoosterViews[i].SetInfoButtonEnabled(false);
				}
				else
				{
					ingameBoosterViews[i].DisableButtonsForTutorial();
				}
			}
		}
	}

	public void TutorialInShopClicked()
	{
		this.Hide();
	}
}
