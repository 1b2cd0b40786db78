/*
 * Shows one pre-level booster in a popup and lets the player buy, activate or deactivate it, with
 * gold or a free charge. UpdateDisplay must run before any button handler: it stores the booster
 * name, price and more-moves flag that every later step reads. The toggle's two callbacks route
 * activation either to the more-moves utility or to the player inventory, and most paths then
 * close the popup through Hide. Hide and OnHideEvent are held back while the pre-level tutorial is
 * waiting on this booster. After a normal close, the level briefing screen's booster buttons are
 * re-arranged and their lock states refreshed.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BoosterScreen : View {

	[SerializeField]
	private LocalizedLabel nameLabel;
	[SerializeField]
	private LocalizedLabel descriptionLabel;
	[SerializeField]
	private UILabel goldPriceLabel;
	[SerializeField]
	private UILabel playerGoldAmountLabel;
	[SerializeField]
	private UISprite boosterIcon;
	[SerializeField]
	private NewToggleButton activateButton;
	[SerializeField]
	private GameObject activateWithGold;
	[SerializeField]
	private GameObject activateWithoutGold;
	/// <summary>
	/// Set by UpdateDisplay and used as the inventory key by every purchase and activation call.
	/// </summary>
	private string boosterName;
	/// <summary>
	/// Gold cost that the buy and activate paths check against; 0 when a free charge exists or for
	/// the more-moves booster.
	/// </summary>
	private int currentPrice;
	/// <summary>
	/// When true, activation goes through MoreMovesUtil instead of PlayerInventory.
	/// </summary>
	private bool boosterMoreMoves;

	private void Start() {
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
		// The deactivate handler is passed first and the activate handler second.
		activateButton.SetToggleActions(OnDeactivateButton, OnActivateButton);
	}

	private void OnDestroy() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}

	/// <summary>
	/// Name matching uses Contains and the first matching branch wins. For a name that matches none
	/// of the four, currentPrice keeps its previous value unless a free charge set it to 0, and the
	/// price label is left as it was.
	/// </summary>
	public void UpdateDisplay(string boosterName) {
		this.boosterName = boosterName;
		boosterMoreMoves = false;
		bool hasFreeBooster = PlayerInventory.HasFreeBooster(boosterName);
		//Tutorial
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.BOOSTERBUTTON);
		if (hasFreeBooster) {
			currentPrice = 0;
			// The hand moves to the activate button only while the tutorial focuses on this
			// booster and the booster is not yet active, so reopening an already activated booster
			// does not advance the mascot again.
			if (TutorialPrelevel.Instance.IsFocusedOnBooster(this.boosterName) && !PlayerInventory.CheckBoosterActivated(this.boosterName)) {
				TutorialPrelevel.Instance.ShowHandOn(activateButton.gameObject, TutorialPrelevel.TutorialHandTarget.ACTIVATEBUTTON);
				TutorialPrelevelMascot.Instance.NextAction();
			}			
		}
		// Refreshes the gold label at once, because the gold-updated observer only fires on later
		// changes.
		OnGoldChanged();
		// Defaults to the gold-activation group; only the more-moves branch below switches to the
		// other group.
		IsBoosterActivatedByGold(true);
		//Set specially of booster
		if (boosterName.Contains("PreLevelBoosterWhirlwind")) {
			boosterIcon.spriteName = "booster_prelevel_area";
			nameLabel.FormatText("AREA_BOMB_BOOSTER_STRING");
			descriptionLabel.FormatText("AREA_BOMB_BOOSTER_DESCRIPTION_STRING");
			if (!hasFreeBooster) {
				// Example: with no free charge the whirlwind costs 10 gold; with a free charge
				// currentPrice stays 0 and the label below becomes "FREE".
				currentPrice = 10;
			}
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("PreLevelBoosterLimestone")) {
			boosterIcon.spriteName = "booster_prelevel_cross";
			nameLabel.FormatText("LINE_BOMB_BOOSTER_STRING");
			descriptionLabel.FormatText("LINE_BOMB_BOOSTER_DESCRPTION_STRING");
			if (!hasFreeBooster) {
				currentPrice = 10;
			}
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("PreLevelBoosterMagicDust")) {
			boosterIcon.spriteName = "booster_prelevel_color";
			nameLabel.FormatText("COLOR_BOMB_BOOSTER_STRING");
			descriptionLabel.FormatText("COLOR_BOMB_BOOSTER_DESCRIPTION_STRING");
			if (!hasFreeBooster) {
				currentPrice = 10;
			}
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("PreLevelBoosterMoves")) {
			boosterIcon.spriteName = "PreLevel_booster_addMove";
			nameLabel.FormatText("MORE_MOVES_BOOSTER_STRING");
			descriptionLabel.FormatText("MORE_MOVES_BOOSTER_DESCRIPTION_STRING");
			currentPrice = 0;
			// The more-moves booster shows no price text, and its flag keeps the "FREE" label
			// below from overwriting that.
			goldPriceLabel.text = Localization.Get(string.Empty);
			// This flag is cleared at the start of each display update, so a reused screen
			// treats only the more-moves booster as more-moves.
			boosterMoreMoves = true;
			IsBoosterActivatedByGold(false);
		}

		//price = free if none
		if(currentPrice <= 0 && !boosterMoreMoves) {
			goldPriceLabel.text = Localization.Get("FREE");
		}
		//set activate state
		SetActivateButtonState();
	}

	/// <summary>
	/// The toggle receives the negation of the active state, so a booster that is already active
	/// sets the toggle to false.
	/// </summary>
	private void SetActivateButtonState() {
		if (boosterMoreMoves) {
			activateButton.SetValue(!MoreMovesUtil.IsMoreMovesActivated());
		} else {
			Debug.LogWarning("Set activate booster state: " + PlayerInventory.CheckBoosterActivated(boosterName));
			activateButton.SetValue(!PlayerInventory.CheckBoosterActivated(boosterName));
		}
	}

	private void IsBoosterActivatedByGold(bool value) {
		activateWithGold.SetActive(value);
		activateWithoutGold.SetActive(!value);
	}

	/// <summary>
	/// True only when the tutorial flag is set or the hand is showing, the tutorial focuses on this
	/// booster, and its state is WAIT_BOOSTER_ACTIVATION. Under those conditions Hide and
	/// OnHideEvent do nothing, so the player must activate the booster.
	/// </summary>
	public bool HasTutorial() {
		if (PlayerInventory.PrelevelTutorial || TutorialPrelevel.Instance.IsHandActive) {			
			if (TutorialPrelevel.Instance.IsFocusedOnBooster(boosterName) && TutorialPrelevel.Instance.State == TutorialPrelevel.TutorialPreLevelState.WAIT_BOOSTER_ACTIVATION) {
				return true;
			}
		}
		return false;
	}

	public override void OnBackButtonPressed() {
		if (HasTutorial()) {
			return;
		}
	}

	public override void OnShowEvent() {
		base.OnShowEvent();
		SoundManager.Instance.PlaySFX("popup_in");
	}

	public override void Hide() {
		if (HasTutorial()) {
			return;
		}
		base.Hide();
		SoundManager.Instance.PlaySFX("popup_out");
	}

	/// <summary>
	/// The base handler always runs first; the tutorial check only skips the clean-up that follows
	/// it.
	/// </summary>
	public override void OnHideEvent() {
		base.OnHideEvent();
		if (HasTutorial()) {
			return;
		}
		//Hide
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.ACTIVATEBUTTON);
		if (ViewHandler.Instance.IsViewExisting("LevelBriefingScreenPanel")) {
			// The direct cast throws if the active view found under that name is not a
			// LevelObjectiveScreen.
			LevelObjectiveScreen screen = (LevelObjectiveScreen)ViewHandler.Instance.FindActiveView("LevelBriefingScreenPanel");

			Transform mainViewTr = screen.transform.FindChild("MainView");
			//booster container
			Transform containerTr = mainViewTr.FindChild("BoostersContainer");
			LevelObjectiveBoosterContainer container = containerTr.gameObject.GetComponent<LevelObjectiveBoosterContainer>();
			if (container != null) {
				container.ArrangeButtons();
			}
			//buttons
			var buttonsList = new System.Collections.Generic.List<PreLevelBoosterButton>();
			for (int i = 0; i < containerTr.childCount; i++) {
				// Only children whose name contains "Booster" are collected, so any other children
				// of the container are left out of the lock refresh.
				if (containerTr.GetChild(i).name.Contains("Booster")) {
					buttonsList.Add(containerTr.GetChild(i).GetComponent<PreLevelBoosterButton>());
				}
			}
			//update locked booster
			for (int i = 0; i < buttonsList.Count; i++) {
				buttonsList[i].UpdateLockStatus();
			}

			//close button of briefing screen, for better closing booster screen.
			Transform topLeftTr = this.transform.FindChild("TopLeftAnchor");
			UIButton button = topLeftTr.FindChild("CloseButton").GetComponent<UIButton>();
			button.isEnabled = false;
		}
	}

	/// <summary>
	/// Inside "GameScene" the store opens at once. Anywhere else a connectivity check runs first
	/// behind a loading overlay, and the overlay is hidden after the callback handles whatever
	/// status it gets.
	/// </summary>
	private void ShowGoldStorePanel() {
		if (Application.loadedLevelName == "GameScene") {
			OpenGoldStorePanel();
		} else {
			LoadingOverlay.Show();
			NetworkChecker.Instance.CheckConnectivity((InternetStatus status) => {
				switch (status) {
					//there's internet
					case InternetStatus.Connected:
						OpenGoldStorePanel();
						break;
					case InternetStatus.BadInternet:
						GenericDialog dialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
						dialog.SetNeutralAction(null);
						break;
					case InternetStatus.NoConnectivity:
						dialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
						dialog.SetNeutralAction(null);
						break;
				}
				LoadingOverlay.Hide();
			});
		}
	}

	/// <summary>
	/// When the first-time buyer bundle is available it is offered in place of the regular gold
	/// store.
	/// </summary>
	private void OpenGoldStorePanel() {
		//check if first time buyer bundle is present
		if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING")) {
			ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
		} else {
			ViewHandler.Instance.Show("GetMoreGoldPanel");
		}
	}

	public void OnCloseButtonClick() {
		Hide();
		SoundManager.Instance.PlaySFX("button");
	}

	public void OnBuyButtonClick() {		
		TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.ACTIVATEBUTTON);
		SoundManager.Instance.PlaySFX("button");
		// These four names can be owned at most once: a purchase goes ahead only while the owned
		// amount is below 1. Otherwise the bought screen is shown with false and no gold is spent.
		if (boosterName == "PlusMaxHeart" ||
			boosterName == "FasterHeartCooldown" ||
			boosterName == "LongerConnectRange" ||
			boosterName == "VIPPass") {
			if (PlayerInventory.GetCurrentBoosterAmount(boosterName) < 1) {
				if (ProfileDataSystem.Instance.HasEnoughGold(currentPrice)) {
					ProfileDataSystem.Instance.DeductGold(currentPrice);
					PlayerInventory.PurchasedBooster(boosterName);
					ViewHandler.Instance.Show("ShopItemBoughtPanel");
					ShopItemBoughtScreen screen = (ShopItemBoughtScreen)ViewHandler.Instance.GetActiveView();
					screen.UpdateDisplay(boosterName, true);
					switch (boosterName) {
		                case "PlusMaxHeart":
		                    int curAmount = ProfileDataSystem.Instance.GetHeartCount(true);
		                    // Example: with 5 hearts, the slot count becomes 8 and 8 - 5 = 3
		                    // hearts are added, which fills the new slots.
		                    PPLSDKConfig.inst.HeartSlot = 8;
		                    int addAmount = PPLSDKConfig.inst.HeartSlot - curAmount;
		                    UserItemHandler.GetInstance ().Controller.AddHeart ((uint)addAmount); 
		                    PlayerInventory.HasPermanentBooster("PlusMaxHeart");
		                    break;
		                case "FasterHeartCooldown":
		                    // The cooldown value is written directly into the shared SDK config.
		                    PPLSDKConfig.inst.HeartCooldown = 900;
		                    PlayerInventory.HasPermanentBooster("FasterHeartCooldown");
		                    break;
		                case "LongerConnectRange":
		                    PlayerInventory.HasPermanentBooster("LongerConnectRange");
		                    break;
		                case "VIPPass":
		                    break;
					}
				} else {
					ShowGoldStorePanel();
				}
			} else {
				ViewHandler.Instance.Show("ShopItemBoughtPanel");
				ShopItemBoughtScreen screen = (ShopItemBoughtScreen)ViewHandler.Instance.GetActiveView();
				screen.UpdateDisplay(boosterName, false);
			}
		} else {
			//check if enough golds to be bought
			if (ProfileDataSystem.Instance.HasEnoughGold(currentPrice)) {
				ProfileDataSystem.Instance.DeductGold(currentPrice);
				PlayerInventory.PurchasedBooster(boosterName);
				//open success screen
				ViewHandler.Instance.Show("ShopItemBoughtPanel");
				ShopItemBoughtScreen screen = (ShopItemBoughtScreen)ViewHandler.Instance.GetActiveView();
				screen.UpdateDisplay(boosterName, false);
				Debug.Log("OnBuyButtonClick " + boosterName);
			} else {
				//open the Gold Store
				ShowGoldStorePanel();
			}
		}
	}

	//activate with gold
	private void ProcessActivation() {
		//check if enough gold to activate booster
		if (ProfileDataSystem.Instance.HasEnoughGold(currentPrice)) {
			PlayerInventory.ActivateBooster(boosterName, true);
			//success sound
			SoundManager.Instance.PlaySFX("booster_select");
			ProfileDataSystem.Instance.DeductGold(currentPrice);
		} else {
			activateButton.SetValue(true);
			PlayerInventory.ActivateBooster(boosterName, false);
		}
	}

	/// <summary>
	/// Free charges take priority over gold. On a gold shortage the toggle is reset to true and the
	/// store opens instead of hiding the popup.
	/// </summary>
	public void OnActivateButton() {
		Debug.Log("OnActivateButton " + boosterName);
		// Clearing the tutorial flag lets the later Hide call through unless the tutorial hand is
		// still active.
		PlayerInventory.PrelevelTutorial = false;
		if (boosterMoreMoves) {
			MoreMovesUtil.SetMoreMovesActive(true);
			Hide();
		} else {
			//check if booster has free charges
			if (PlayerInventory.HasFreeBooster(boosterName)) {
				PlayerInventory.ActivateFreeBooster(boosterName);
				if(TutorialPrelevel.Instance.TutorialType != TutorialPrelevel.TutorialPreLevelType.NONE) {
					// A free-charge activation ends any running pre-level booster tutorial.
					TutorialPrelevel.Instance.EndPrelevelBoosterTutorial();
				}
				Hide();
			} else if (ProfileDataSystem.Instance.HasEnoughGold(currentPrice)) {
				PlayerInventory.ActivateBooster(boosterName, true);
				//success sound
				SoundManager.Instance.PlaySFX("booster_select");
				Hide();
			} else {
				activateButton.SetValue(true);
				ShowGoldStorePanel();
			}
		}
		// Runs on every branch, including the shortage branch that leaves the popup open.
		TutorialPrelevel.Instance.ForceHideHand();
	}

	/// <summary>
	/// Deactivating always plays the deselect sound and closes the popup, for both more-moves and
	/// inventory boosters.
	/// </summary>
	public void OnDeactivateButton() {
		PlayerInventory.PrelevelTutorial = false;
		if (boosterMoreMoves) {
			MoreMovesUtil.SetMoreMovesActive(false);
		} else {
			PlayerInventory.ActivateBooster(boosterName, false);
		}
		SoundManager.Instance.PlaySFX("booster_deselect");
		Hide();
	}

	/// <summary>
	/// Public because it is both the gold-updated observer and called directly from UpdateDisplay.
	/// </summary>
	public void OnGoldChanged() {
		playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
	}
}
