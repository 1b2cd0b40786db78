/*
 * Shows a timed starter package offer built on a PromoBundle. Start initializes the bundle and
 * fills the price labels; if the offer has already expired, it marks it so and shows the expired
 * dialog. Update refreshes the countdown while the timer runs. A purchase checks connectivity and
 * starts one store purchase. The purchase callback grants four in-game boosters, and the verify
 * callback reports analytics. Hiding writes a storage marker that the verify callback reads to
 * tell an immediate purchase from a later one.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarterPackageScreen : View
{
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private LocalizedLabel buttonLabel;
	[SerializeField]
	private UILabel iconPriceLabel;
	[SerializeField]
	private LocalizedLabel originalPriceLabel;

	private string itemId = "bundle_starterpackage";
	private PromoBundle promoBundle;
	/// <summary>
	/// Passed to Initialize with the price; maps the starter pack's runtime id to 1.
	/// </summary>
	private Dictionary<string, int> origItemIds = new Dictionary<string, int> {
		{ GameBundleId.Starter.Instance.PackRuntimeId, 1 }
	};

	void Awake()
	{
		// Created in Awake so it exists before Start and Update use it.
		promoBundle = new PromoBundle();
	}

    void OnEnable()
    {
        SoundManager.Instance.PlaySFX("popup_in", 0, 1);
    }

	void Start()
	{
		promoBundle.Initialize("STARTER_PACKAGE_BUNDLE_KEY_STRING", 
		                       24, itemId, 0.99f.ToString(), origItemIds);
		buttonLabel.FormatText("BUY_FOR_ONLY_STRING", promoBundle.GetCurrentPrice);
		iconPriceLabel.text = promoBundle.GetCurrentPrice;
		originalPriceLabel.FormatText("TOTAL_NORMAL_PRICE_STRING", promoBundle.GetOriginalPrice);
		// UpdateTime runs before the expiry check that reads IsPromoBundleExpired.
		promoBundle.UpdateTime();
		if (promoBundle.IsPromoBundleExpired)
		{
			promoBundle.SetPromoExpired();
			promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "PROMO_BUNDLE_EXPIRED_STRING");
		}

		AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.StarterPackageBundle.ToString());
	}

	public override void OnShowEvent ()
	{
		base.OnShowEvent ();
	}

	public override void OnHideEvent ()
	{
		base.OnHideEvent ();
		if (Bundle.GetBundleCount == 1)
		{
			EventBroadcaster.Instance.PostEvent(EventNames.ON_WORLD_MAP_UI_CLOSED);
		}
	}

	public override void Hide()
	{
		base.Hide ();
        SoundManager.Instance.PlaySFX("popup_out", 0, 1);
		
		// Written only if absent. OnVerifyCallback reports BuyPromoPackage only while this key is
		// missing, that is, when the purchase comes before the screen was first hidden.
		PersistentStorage.SetStringIfNotExist("PROMO_PACKAGE_BOUGHT_INSTANTLY_" + 
		                                      PELRODORAnalytics.ItemId.StarterPackageBundle.ToString(), string.Empty);
	}

	public void OnCloseButtonClick()
	{
		Hide();
        SoundManager.Instance.PlaySFX("button", 0, 1);
	}

	void Update()
	{
		if (promoBundle.IsTimeActive)
			timeLabel.text = promoBundle.UpdateTime();
	}

	public void OnPurchaseClick()
	{
		// IsPurchasingWindowExist stops a second purchase flow from starting while one is open.
		if (promoBundle.IsPromoBundleExpired || promoBundle.IsPurchasingWindowExist)
			return;

		NetworkChecker.Instance.CheckConnectivity(delegate (InternetStatus status) {
			if (status != InternetStatus.Connected)
			{
				promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "CHECK_INTERNET_CONNECTION_STRING");
			}
			else
			{
				promoBundle.BuyItem(itemId, OnPurchaseCallback, OnVerifyCallback);
				promoBundle.IsPurchasingWindowExist = true;
			}
		});
	}

	private void OnPurchaseCallback()
	{
		// The package grants each of the four in-game boosters, then the screen closes.
		PlayerInventory.PurchasedBooster("InGameBoosterDestroyObstacle");
		PlayerInventory.PurchasedBooster("InGameBoosterWhirlwind");
		PlayerInventory.PurchasedBooster("InGameBoosterLimestone");
		PlayerInventory.PurchasedBooster("InGameBoosterMagicdust");
		Hide();
	}

	private void OnVerifyCallback()
	{
		if (AnalyticsManager.IsReleaseBuild)
		{
			PELRODORAnalytics.ItemId starterPackage = PELRODORAnalytics.ItemId.StarterPackageBundle;
			AnalyticsManager.Instance.MonetezationGetItem(starterPackage.ToString());

			if (!PersistentStorage.Exists("PROMO_PACKAGE_BOUGHT_INSTANTLY_" + 
			                              starterPackage.ToString()))
			{
				AnalyticsManager.Instance.GetAnalytics().BuyPromoPackage (starterPackage, true);
			}
		}
	}
}
