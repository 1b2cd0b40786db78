/*
 * A timed promo popup for the "bundle_longrun" item. Awake creates a PromoBundle. Start
 * initializes it with a key, the number 24, the item id, a 43.99 price string and a map of gold
 * items, fills the price labels, and flags and reports the promo if it has already expired. Update
 * refreshes the countdown label while the timer runs. A purchase click checks connectivity and
 * then hands buying to PromoBundle with two callbacks: one grants the heart-cooldown booster and
 * one reports analytics. Hide leaves a storage marker that the verify callback reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class LongRunBundleScreen : View {
    [SerializeField] UILabel timeLabel;
    [SerializeField] LocalizedLabel priceLabel;
    [SerializeField] LocalizedLabel originalPriceLabel;

    string itemId = "bundle_longrun";
    PromoBundle promoBundle;
    Dictionary<string, int> origItemIds = new Dictionary<string, int>() {{"gold_560", 1}, {"gold_15", 4}};

    void Awake() {
        // Built in Awake so the object exists before Start and before Update first reads
        // IsTimeActive.
        promoBundle = new PromoBundle();
    }

    void OnEnable() {
        SoundManager.Instance.PlaySFX("popup_in", 0, 1);
    }

    void Start() {
        // Initialize has to run before the two labels below, because they read the current and
        // original prices from the initialized bundle.
        promoBundle.Initialize("REDUCE_COOLDOWN_BUNDLE_KEY_STRING", 24, itemId, 43.99f.ToString(), origItemIds);
        priceLabel.FormatText("BUY_FOR_ONLY_STRING", promoBundle.GetCurrentPrice);
        originalPriceLabel.FormatText("TOTAL_NORMAL_PRICE_STRING", promoBundle.GetOriginalPrice);

        // Called once before the expiry check reads IsPromoBundleExpired; its returned text is
        // discarded here, while Update assigns the same call's result to timeLabel.
        promoBundle.UpdateTime();
        if(promoBundle.IsPromoBundleExpired) {
            promoBundle.SetPromoExpired();
            promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "PROMO_BUNDLE_EXPIRED_STRING");
        }

        AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.LongRunBundle.ToString());
    }
    public override void OnShowEvent()
    {
        base.OnShowEvent();
    }
    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0, 1);
        // Stores an empty string under a per-bundle key only if that key is absent.
        // OnVerifyCallback reports BuyPromoPackage only while the key does not exist, so a
        // purchase verified after this popup was hidden once is not reported that way.
        PersistentStorage.SetStringIfNotExist("PROMO_PACKAGE_BOUGHT_INSTANTLY_"+PELRODORAnalytics.ItemId.LongRunBundle.ToString(), string.Empty);
    }
    public override void OnHideEvent()
    {
        base.OnHideEvent();
        // The world-map-closed event is posted only when GetBundleCount is exactly 1.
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
        // Returns early when SocialInitialization.HasInitialized is true, when the promo has
        // expired, or while a purchase window is flagged as open.
        if(SocialInitialization.HasInitialized || promoBundle.IsPromoBundleExpired || promoBundle.IsPurchasingWindowExist) return;
        NetworkChecker.Instance.CheckConnectivity(status => {
            if(status != InternetStatus.Connected) {
                promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "CHECK_INTERNET_CONNECTION_STRING");
            } else {
                promoBundle.BuyItem(itemId, OnPurchaseCallback, OnVerifyCallback);
                // Setting this flag makes the guard at the top of the method reject further
                // clicks.
                promoBundle.IsPurchasingWindowExist = true;
            }
            }
        );
    }

    void OnPurchaseCallback() {
        // The booster and the HeartCooldown value of 900 are applied together and only if the
        // booster is not already owned, so a repeat purchase changes neither.
        if(!PlayerInventory.HasPermanentBooster("FasterHeartCooldown")) {
            PlayerInventory.PurchasePermanentBooster("FasterHeartCooldown", 60);
            PPLSDKConfig.inst.HeartCooldown = 900; 
        }

        Hide();
    }

    void OnVerifyCallback() {
        // Analytics for a verified purchase are sent only in release builds.
        if(AnalyticsManager.IsReleaseBuild) {
            PELRODORAnalytics.ItemId pkg = PELRODORAnalytics.ItemId.LongRunBundle;
            AnalyticsManager.Instance.MonetezationGetItem(pkg.ToString());
            if(!PersistentStorage.Exists("PROMO_PACKAGE_BOUGHT_INSTANTLY_" + pkg.ToString())) AnalyticsManager.Instance.GetAnalytics().BuyPromoPackage(pkg, true);
        }
    }
}
