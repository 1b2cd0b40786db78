/*
 * Runs the confirmation popup shown after a permanent booster is bought. UpdateDisplay sets the
 * icon and message for the booster name, and hiding the popup closes the current view and opens
 * the shopping panel.
 */
using UnityEngine;
using System;

public class ShopItemBoughtScreen : View {
	[SerializeField] private LocalizedLabel boosterBoughtLabel;
	[SerializeField] private UISprite boosterIcon;

	private string boosterName;

	void Start () {
	
	}

	/// <summary>
	/// The override is empty and doesn't call the base, so the back button does nothing here and
	/// the close button is the way out.
	/// </summary>
	public override void OnBackButtonPressed () {
	}

	public override void OnHideEvent() {
		base.OnHideEvent();
		ViewHandler.Instance.HideCurrentView ();
		ViewHandler.Instance.Show ("ShoppingPanel");
	}
	
	/// <summary>
	/// A true flag picks the BUY text and false picks the BOUGHT text. Names are matched by
	/// substring and the first match wins, and a name matching none of the four leaves the icon and
	/// label unchanged.
	/// </summary>
	public void UpdateDisplay(string boosterName, bool permaBoosterFirstBuy) {
		this.boosterName = boosterName;

		if(this.boosterName.Contains("PlusMaxHeart")) {
			UISpriteUtils.SetIconBasedOnWidth(boosterIcon, "icon_shop_MoreHearts", 220);
			if(!permaBoosterFirstBuy) {
				boosterBoughtLabel.FormatText("PLUS_MAX_HEART_BOUGHT_STRING");
			} else {
				boosterBoughtLabel.FormatText("PLUS_MAX_HEART_BUY_STRING");
			}
		} else if(this.boosterName.Contains("FasterHeartCooldown")) {
			UISpriteUtils.SetIconBasedOnWidth(boosterIcon, "icon_shop_FastHeartCooldwn", 220);
			if(!permaBoosterFirstBuy) {
				boosterBoughtLabel.FormatText("FASTER_HEART_CD_BOUGHT_STRING");
			} else {
				boosterBoughtLabel.FormatText("FASTER_HEART_CD_BUY_STRING");
			}
		} else if(this.boosterName.Contains("LongerConnectRange")) {
			UISpriteUtils.SetIconBasedOnWidth(boosterIcon, "icon_shop_LongerConnect", 220);
			if(!permaBoosterFirstBuy) {
				boosterBoughtLabel.FormatText("LONGER_CONNECT_RANGE_BOUGHT_STRING");
			} else {
				boosterBoughtLabel.FormatText("LONGER_CONNECT_RANGE_BUY_STRING");
			}
		} else if(this.boosterName.Contains("VIPPass")) {
			UISpriteUtils.SetIconBasedOnWidth(boosterIcon, "icon_shop_LongerConnect", 220);
			if(!permaBoosterFirstBuy) {
				boosterBoughtLabel.FormatText("VIP_PASS_BOUGHT_STRING");
			} else {
				boosterBoughtLabel.FormatText("VIP_PASS_BUY_STRING");
			}
		}
	}

	public void OnCloseButtonClick() {
		SoundManager.Instance.PlaySFX("button");
		Hide();
	}


}
