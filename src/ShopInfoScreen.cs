/*
 * Runs the booster detail popup, which shows a booster's icon, text and gold price and lets the
 * player buy it. UpdateDisplay must run before a purchase, since it sets the booster name, the
 * price and the permanent flag that OnBuyButtonClick reads. The gold label follows the player's
 * gold through an event observer added in Start and removed in OnDestroy. In-game boosters are
 * bought whenever gold allows, while permanent boosters open a bought screen and apply their
 * effect once.
 */
using UnityEngine;
using System;

public class ShopInfoScreen : View {
	[SerializeField] private UISprite boosterSpriteIcon;

	[SerializeField] private LocalizedLabel boosterTitle;
	[SerializeField] private LocalizedLabel boosterDescription;

	[SerializeField] private UILabel playerGoldAmountLabel;
	[SerializeField] private UILabel goldPriceLabel;

	[SerializeField] private GameObject goldAmountContainer;
	[SerializeField] private GameObject purchaseButtonObject;

	private string boosterName;
	private int currentPrice;
	/// <summary>
	/// Chooses the purchase path in OnBuyButtonClick and is set per booster by UpdateDisplay.
	/// </summary>
	private bool isPermanentBooster = true;
	
	void OnEnable() {
		SoundManager.Instance.PlaySFX("popup_in");
	}
	
	void Start () {
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}
	
	void OnDestroy() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}

	public override void Hide() {
		base.Hide();
		SoundManager.Instance.PlaySFX("popup_out");
	}

	public void UpdateDisplay(string boosterName) {
		this.boosterName = boosterName;
		// Refreshes the gold label now instead of waiting for the next gold update event.
		OnGoldChanged();

        // Names are matched by substring in this order and the first hit wins. A name that matches
        // none keeps the icon, texts, price and permanent flag from the previous call.
        if (boosterName.Contains("PlusMaxHeart")) {
			isPermanentBooster = true;
			UpdateIcon("icon_shop_MoreHearts");
			boosterTitle.FormatText("PLUS_MAX_HEART_NAME_STRING");
			boosterDescription.FormatText("PLUS_MAX_HEART_DESCRIPTION_STRING");
			currentPrice = 60;
			goldPriceLabel.text = currentPrice.ToString();
        } else if (boosterName.Contains("FasterHeartCooldown")) {
			isPermanentBooster = true;
			UpdateIcon("icon_shop_FastHeartCooldwn");
			boosterTitle.FormatText("FASTER_HEART_CD_NAME_STRING");
			boosterDescription.FormatText("FASTER_HEART_CD_DESCRIPTION_STRING");
            currentPrice = 60;
			goldPriceLabel.text = currentPrice.ToString();
        } else if (boosterName.Contains("LongerConnectRange")) {
			isPermanentBooster = true;
			UpdateIcon("icon_shop_LongerConnect");
			boosterTitle.FormatText("LONGER_CONNECT_RANGE_NAME_STRING");
			boosterDescription.FormatText("LONGER_CONNECT_RANGE_DESCRIPTION_STRING");
            currentPrice = 120;
			goldPriceLabel.text = currentPrice.ToString();
        } else if (boosterName.Contains("VIPPass")) {
			isPermanentBooster = true;
			UpdateIcon("icon_shop_LongerConnect");
			boosterTitle.FormatText("VIP_PASS_NAME_STRING");
			boosterDescription.FormatText("VIP_PASS_DESCRIPTION_STRING");
            currentPrice = 40;
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("InGameBoosterDestroyObstacle")) {
			isPermanentBooster = false;
			UpdateIcon("booster_Destroy");
			boosterTitle.FormatText("AXE_BOOSTER_NAME_STRING");
			boosterDescription.FormatText("AXE_BOOSTER_DESC_STRING");
			currentPrice = 10;
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("InGameBoosterWhirlwind")) {
			isPermanentBooster = false;
			UpdateIcon("booster_Area");
			boosterTitle.FormatText("AREA_BOMB_BOOSTER_STRING");
			boosterDescription.FormatText("AREA_BOMB_BOOSTER_DESC_STRING");
			currentPrice = 10;
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("InGameBoosterLimestone")) {
			isPermanentBooster = false;
			UpdateIcon("booster_Line");
			boosterTitle.FormatText("LINE_BOMB_BOOSTER_STRING");
			boosterDescription.FormatText("LINE_BOMB_BOOSTER_DESC_STRING");
			currentPrice = 10;
			goldPriceLabel.text = currentPrice.ToString();
		} else if (boosterName.Contains("InGameBoosterMagicdust")) {
			isPermanentBooster = false;
			UpdateIcon("booster_Color");
			boosterTitle.FormatText("COLOR_BOMB_BOOSTER_STRING");
			boosterDescription.FormatText("COLOR_BOMB_BOOSTER_DESC_STRING");
			currentPrice = 10;
			goldPriceLabel.text = currentPrice.ToString();
		}

		AnalyticsManager.Instance.MonetizationSelectItem(this.boosterName);
	}

	private void UpdateIcon(string spriteName) {
		UISpriteUtils.SetIconBasedOnWidth(boosterSpriteIcon, spriteName, 150);
	}

	public void OnBuyButtonClick() {
		//Purchase in-game boosters
		if(!isPermanentBooster) {
			if(ProfileDataSystem.Instance.HasEnoughGold(this.currentPrice)) {
				PlayerInventory.PurchaseInGameBooster(boosterName, currentPrice);
				SoundManager.Instance.PlaySFX("gold_received");
				// The popup hides before ProcessTutorial runs, so any tutorial event is posted
				// after the shop closes.
				Hide();
				ProcessTutorial();
			}
			// Returns whether or not the purchase happened, so an in-game booster never reaches
			// the permanent path.
			return;
		} 

		//Purchase permanent boosters
		if(!PlayerInventory.HasPermanentBooster(boosterName) && ProfileDataSystem.Instance.HasEnoughGold(this.currentPrice)) {			
			// A permanent booster is bought only once. Owning it already or lacking gold skips
			// this whole block without feedback.
			SoundManager.Instance.PlaySFX("gold_received");
			PlayerInventory.PurchasePermanentBooster(boosterName, currentPrice);
			ViewHandler.Instance.Show("ShopItemBoughtPanel");
			// Relies on Show having made the bought panel the active view, and passing true
			// selects its first-purchase text.
			ShopItemBoughtScreen shopItemBoughtPanel = (ShopItemBoughtScreen) ViewHandler.Instance.GetActiveView();
			shopItemBoughtPanel.UpdateDisplay(this.boosterName, true);
			switch(boosterName) {
				case "PlusMaxHeart":
					int currentHeartCount = ProfileDataSystem.Instance.GetHeartCount();
					PPLSDKConfig.inst.HeartSlot = 8;
					// Raises the heart slots to 8 and fills up to them. For example, 5 current
					// hearts gives 8 - 5 = 3 hearts added.
					int heartCount = (int)PPLSDKConfig.inst.HeartSlot - currentHeartCount;
					UserItemHandler.GetInstance ().Controller.AddHeart ((uint)heartCount);
					break;
				case "FasterHeartCooldown":
					PPLSDKConfig.inst.HeartCooldown = 900;
					break;
				// No extra effect is applied here for these two, and the purchase itself is
				// recorded above.
				case "LongerConnectRange":
					break;
				case "VIPPass":
					break;
			}
		}
	}

	public void OnCloseButtonClick() {
		// Closing does nothing while a pre-level tutorial runs, so the popup stays open.
		if(TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}
		
		Hide();
		SoundManager.Instance.PlaySFX("button");
	}
	
	private void OnGoldChanged() {
		playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
	}
    
    /// <summary>
    /// Turns the popup into a read-only view by hiding the gold amount and buy button and lowering
    /// the description by 60 local units.
    /// </summary>
    public void MarkAsInfoPanel() {
		goldAmountContainer.SetActive(false);
		purchaseButtonObject.SetActive(false);
		Transform t = boosterDescription.transform;
		Vector3 localPosition = t.localPosition;
		localPosition.y -= 60f;
		t.localPosition = localPosition;
	}

	/// <summary>
	/// Posts the tutorial click event only when a tutorial is active and the bought booster matches
	/// its type: Whirlwind with AREABOMB, Limestone with LINEBOMB, or Magicdust with COLORBOMB. Any
	/// other pair posts nothing.
	/// </summary>
	private void ProcessTutorial() {		
		if(!TutorialPrelevel.Instance.HasTutorial()) {
			return;
		}

		bool bought = false;
		if(boosterName.Contains("InGameBoosterWhirlwind") && TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.AREABOMB) {
			bought = true;
		} else if(boosterName.Contains("InGameBoosterLimestone") && TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.LINEBOMB) {
			bought = true;
		} else if(boosterName.Contains("InGameBoosterMagicdust") && TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.COLORBOMB) {
			bought = true;
		}

		if(bought) {
			EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_PRELEVELBOOSTER_CLICKED_SHOP);
		}
	}
}
