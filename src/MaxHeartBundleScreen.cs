/*
 * A timed promo popup for the "bundle_maxheart" item. It initializes a PromoBundle with a key, the
 * number 24, the item id, a 19.99 price string and a map of gold items, then fills the price and
 * discount labels. It flags and reports the promo if it has expired, and refreshes the countdown
 * each frame while the timer runs. A purchase, started only after a connectivity check, grants the
 * max-heart booster, raises the heart slot to 8 and tops the hearts up to it. Hide leaves a
 * storage marker that the verify callback reads before reporting the package.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaxHeartBundleScreen : View {
    [SerializeField] UILabel timeLabel;
    [SerializeField] LocalizedLabel buttonLabel;
    [SerializeField] LocalizedLabel originalPriceLabel;
    [SerializeField] UILabel discountLabel;

    string itemId = "bundle_maxheart";
    Dictionary<string, int> origItemIds = new Dictionary<string, int>() {{"gold_210", 1}, {"gold_15", 4}};

    PromoBundle promoBundle;

    void Awake() {
        // Built in Awake so Start and Update can rely on it existing.
        promoBundle = new PromoBundle();
    }

    void OnEnable() {
        SoundManager.Instance.PlaySFX("popup_in", 0, 1);
    }

    void Start() {
        // Initialize has to run before the labels below, which read the current, original and
        // discount prices from it.
        promoBundle.Initialize("MAX_HEART_BUNDLE_KEY_STRING", 24, itemId, 19.99f.ToString(), origItemIds);
        buttonLabel.FormatText("BUY_FOR_ONLY_STRING", promoBundle.GetCurrentPrice);
        originalPriceLabel.FormatText("TOTAL_NORMAL_PRICE_STRING", promoBundle.GetOriginalPrice);
        discountLabel.text = promoBundle.GetDiscountPrice;

        // Called before the expiry check; its returned text is discarded here.
        promoBundle.UpdateTime();
        if(promoBundle.IsPromoBundleExpired) {
            promoBundle.SetPromoExpired();
            promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "PROMO_BUNDLE_EXPIRED_STRING");
        }
    
        AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.MaxHeartBundle.ToString());
    }
    public override void OnShowEvent()
    {
        base.OnShowEvent();
    }
    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0, 1);
        // Writes the marker only if absent. OnVerifyCallback skips BuyPromoPackage once this key
        // exists.
        PersistentStorage.SetStringIfNotExist("PROMO_PACKAGE_BOUGHT_INSTANTLY_"+PELRODORAnalytics.ItemId.MaxHeartBundle.ToString(), string.Empty);
    }
    public override void OnHideEvent()
    {
        base.OnHideEvent();
        if(Bundle.GetBundleCount == 1) {
            EventBroadcaster.Instance.PostEvent(EventNames.ON_WORLD_MAP_UI_CLOSED);
        }
    }

    public void OnCloseButtonClick(){
        Hide();
        SoundManager.Instance.PlaySFX("button", 0, 1);
    }

    void Update() {
        if(promoBundle.IsTimeActive) {
            timeLabel.text = promoBundle.UpdateTime();
        }
    }

    public void OnPurchaseClick() {
        // Returns early when the promo has expired or while a purchase window is flagged as open.
        if(promoBundle.IsPromoBundleExpired || promoBundle.IsPurchasingWindowExist) return;
        NetworkChecker.Instance.CheckConnectivity(status => {
            if(status != InternetStatus.Connected) {
                promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "CHECK_INTERNET_CONNECTION_STRING");
            } else {
                promoBundle.BuyItem(itemId, OnPurchaseCallback, OnVerifyCallback);
                // Setting this flag makes the guard at the top of the method reject further
                // clicks.
                promoBundle.IsPurchasingWindowExist = true;
            }
        });
    }

    void OnPurchaseCallback() {
        if(!PlayerInventory.HasPermanentBooster("PlusMaxHeart")) {
            PlayerInventory.PurchasePermanentBooster("PlusMaxHeart", 60);
            // The heart count is read before HeartSlot is raised to 8, and the gap is then added.
            // For example, 3 hearts give 8 − 3 = 5 hearts added. All of this happens only if the
            // booster was not already owned.
            int currentHeartAmount = ProfileDataSystem.Instance.GetHeartCount(true);
            PPLSDKConfig.inst.HeartSlot = 8;
            var difference = (PPLSDKConfig.inst.HeartSlot - currentHeartAmount);
            UserItemHandler.GetInstance().Controller.AddHeart((uint)difference);
        }

        Hide();
    }

    void OnVerifyCallback() {
        // Analytics for a verified purchase are sent only in release builds.
        if(AnalyticsManager.IsReleaseBuild) {
            PELRODORAnalytics.ItemId pkg = PELRODORAnalytics.ItemId.MaxHeartBundle;
            AnalyticsManager.Instance.MonetezationGetItem(pkg.ToString());
            if(!PersistentStorage.Exists("PROMO_PACKAGE_BOUGHT_INSTANTLY_"+ pkg.ToString())) AnalyticsManager.Instance.GetAnalytics().BuyPromoPackage(pkg, true);
        }
    }
}
