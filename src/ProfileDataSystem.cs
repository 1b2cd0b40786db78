/*
 * Acts as the single entry point for the player's hearts and gold, wrapping a heart controller
 * taken from UserItemHandler and the gold store at PPLSDK.GoldStore. Nearly every method first
 * checks that the controller or store exists and returns a fallback value when it does not, so
 * callers keep running without the SDK. After a change, the methods post ON_PLAYER_HEARTS_UPDATED
 * or ON_PLAYER_GOLD_UPDATED through EventBroadcaster so listeners can refresh. A real-money
 * purchase starts in BuyItem, which hands two callbacks to the gold store; isPurchasingWindowExist
 * blocks further purchases until OnBuyFinishedCallback clears it and hides the loading overlay.
 */
using UnityEngine;
using System;
using GravityCore;
using Soomla.Store;

public class ProfileDataSystem{

	public const int MAX_GOLD = 9999999;
    public const int DEFAULT_GOLD = 1000;

    public const int HEART_SLOT_DEFAULT = 5;
    public const int HEART_SLOT_UNLOCKED = 8;
    public const int HEART_COOLDOWN_DEFAULT = 1800; // 30 minutes
    public const int HEART_COOLDOWN_HALF = 900; // 15 minutes

    private const string PLAYER_DATA_HEARTS_KEY = "PLAYER_DATA_HEARTS_KEY";
    private const string PLAYER_DATA_GOLD_KEY = "PLAYER_DATA_GOLD_KEY";
	public const string PLAYER_GOLD_BUYER_KEY = "PLAYER_GOLD_BUYER_KEY";
    /// <summary>
    /// Set through SetDebugMode; only its true case changes any other state.
    /// </summary>
    private bool debugMode = false;

    /// <summary>
    /// Stays null when social initialization had not finished at construction; the heart queries
    /// that check for null then return their fallback values.
    /// </summary>
    private UserItemController userItemController = null;

    /// <summary>
    /// Set once a purchase is handed to the gold store and cleared by OnBuyFinishedCallback,
    /// whatever the result status.
    /// </summary>
    private bool isPurchasingWindowExist = false;

    //**********
    // Singleton
    //**********

    private ProfileDataSystem() {
        // The controller is wired only here, and the instance is cached, so if social
        // initialization is not done on the first Instance access the controller stays null for
        // the rest of the session.
        if (SocialInitialization.HasInitialized) { 
            UserItemHandler.GetInstance().Initialize();
            userItemController = UserItemHandler.GetInstance().Controller;
            // Any change the controller reports is forwarded as both a hearts and a gold update,
            // because the handler receives no detail about what changed.
            userItemController.DataChangeEvent += BroadcastOnDataChange;
        }
    }

	private static ProfileDataSystem sharedInstance = null;
    public static ProfileDataSystem Instance {
        get{
            // Created lazily on first access; every later access returns the same object.
            if (sharedInstance == null)
                sharedInstance = new ProfileDataSystem();
            return sharedInstance;
        }
    }

    private void BroadcastOnDataChange() {
        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_HEARTS_UPDATED);
        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
    }

    /// <summary>
    /// Sets the get debug mode.
    /// </summary>
    public void SetDebugMode(bool flag) {
        this.debugMode = flag;
        if (debugMode) {
            // Turning debug on shortens the configured cooldown to 5; passing false leaves
            // whatever value is in the config.
            PPLSDKConfig.inst.HeartCooldown = 5;
        }
    }

    /// <summary>
    /// Determines whether debug mode is enabled
    /// </summary>
    public bool IsDebugMode() {
        return this.debugMode;
    }

    /// <summary>
    /// Gets the maximum heart slot.
    /// </summary>
    public int GetMaxHeartSlot() {
        // Read live from PPLSDKConfig, not from the HEART_SLOT constants above.
        return PPLSDKConfig.inst.HeartSlot;
    }

    /// <summary>
    /// Gets the heart cool down.
    /// </summary>
    public int GetHeartCooldown() {
        return PPLSDKConfig.inst.HeartCooldown;
    }

    /// <summary>
    /// Gets the heart count.
    /// </summary>
    public int GetHeartCount(bool includeExtraHeart = true) {
        // Without a controller this reports one heart so the player is not blocked from playing.
        if(userItemController == null) {
            UnityEngine.Debug.Log("NULL PPLSDK - GetHeartCount()");
            return 1; // Keep the game alive.
        }

        // Regular and stored extra hearts add up: 3 regular plus 2 extra gives 5, or 3 when
        // includeExtraHeart is false.
        int extraHeart = includeExtraHeart ? ItemStorage.Instance.GetIntValue(ItemStorage.ItemInventoryType.ExtraHeart) : 0;
        return userItemController.Hearts+extraHeart;
    }

    /// <summary>
    /// Gets the gold count.
    /// </summary>
    public int GetGoldCount() {
        // Reports 0 gold when the store is missing.
        if(PPLSDK.GoldStore == null) {
            return 0;
        } else {
            return PPLSDK.GoldStore.GetGoldLeft();
        }

    }

    /// <summary>
    /// Determines whether this instance is reward available the specified rewardId levelId.
    /// </summary>
    /// <returns><c>true</c> if this instance is reward available the specified rewardId levelId; otherwise, <c>false</c>.</returns>
    /// <param name="rewardId">Reward identifier.</param>
    /// <param name="levelId">Level identifier.</param>
    public bool IsRewardAvailable(string rewardId, int levelId = 0) {
        if(PPLSDK.GoldStore == null) {
            return false;
        } else {
            return PPLSDK.GoldStore.RewardManager.IsRewardAvailable(rewardId, levelId);
        }
    }

    /// <summary>
    /// When the regular hearts are full, one ExtraHeart item is stored instead of calling the
    /// controller; either way a hearts update is posted.
    /// </summary>
    public void AddHeart(uint heartCount = 1){

        if(!userItemController.IsHeartFull()) { // Check if heart can be accumulated
            userItemController.AddHeart(heartCount);
        } else {
            ItemStorage.Instance.AddIntValue(ItemStorage.ItemInventoryType.ExtraHeart, 1);
        }

        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_HEARTS_UPDATED);
    }

    /// <summary>
    /// Adds straight to the controller with no full check and posts no event.
    /// </summary>
    public void AddPermaHeartBooster(int amount)
    {
        userItemController.AddHeart((uint)amount);
    }


    /// <summary>
    /// Extra hearts are used up before regular ones; a regular heart is only taken when there are
    /// no extra hearts and the controller holds at least one, and the hearts event is posted even
    /// when nothing was deducted.
    /// </summary>
    public void DeductHeart(uint value) {

        // Deduct extra heart if player has.
        int extraHeart = ItemStorage.Instance.GetIntValue(ItemStorage.ItemInventoryType.ExtraHeart);
        if(extraHeart>0) {
            ItemStorage.Instance.DeductIntValue(ItemStorage.ItemInventoryType.ExtraHeart, (int) value);
        } else {
            if(HasEnoughHearts()) { // Can't take lower than zero

                // Track First Heart Loss
                if(AnalyticsManager.IsReleaseBuild) {
                    AnalyticsManager.Instance.GetAnalytics().FirstHeartLoss();
                }

                // S2R
                if(userItemController.Hearts <= 1) {
                    // Fires when the player has at most one regular heart just before this
                    // deduction, so the deduction is the one that runs them out.
                    AnalyticsManager.Instance.RetentionHeartRunOutFirst();
                }

                userItemController.UseHeart(value);

            }
        }

        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_HEARTS_UPDATED);
    }

    /// <summary>
    /// If game happens to have multiple add gold flow, use this.
    /// Gold amount will be changed depending on game flow that you'd like to add.
    /// </summary>
    public int AddGold(int amount, GoldReason reason, bool isUpdateGoldChange = false) {
        // Gives the gold, reports it with the reason's enum name to the sync controller, and
        // returns the amount given, or 0 when the store is missing; the gold event is only posted
        // when isUpdateGoldChange is true.
        if(PPLSDK.GoldStore == null) {
            return 0;
        } else {

            PPLSDK.GoldStore.GiveGold(amount);
            PPLSDK.GoldStore.GoldSyncController.reportAddGold(amount, reason.ToString());

            if(isUpdateGoldChange) {
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
            }

            return amount;
        }
    }

    /// <summary>
    /// Spends and reports the amount and always posts a gold update; the balance is checked
    /// separately by HasEnoughGold.
    /// </summary>
    public void RemoveGold(int amount, GoldReason reason) {
        if(PPLSDK.GoldStore == null) {
            return;
        } else {

            PPLSDK.GoldStore.SpendGold(amount);
            PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, reason.ToString());

            EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
        }
    }

    /// <summary>
    /// Starts a real-money purchase for the currency pack whose size equals goldAmount; the result
    /// arrives later in OnBuyFinishedCallback and, once the store verifies it, in
    /// OnPurchaseVerifiedCallback.
    /// </summary>
    public void BuyItem(int goldAmount)
    {
        //Display loading overlay
        LoadingOverlay.Show();

        //Prevent multiple processing callback when internet is turned off
        if(PPLSDK.GoldStore == null || isPurchasingWindowExist)
            return;

        // Find returns the first pack whose CurrencyAmount equals goldAmount exactly.
        VirtualCurrencyPack product = PPLSDK.GoldStore.GetVirtualCurrencyPacks().Find(pack => pack.CurrencyAmount == goldAmount);
        PPLSDK.GoldStore.BuyItem(product.ItemId,
                                            new GoldStore.BuyFinishDelegate(OnBuyFinishedCallback),
                                            new GoldStore.MarketVerifiedDelegate(OnPurchaseVerifiedCallback));

        // From here on, further BuyItem calls return early until OnBuyFinishedCallback resets the
        // flag.
        isPurchasingWindowExist = true;

    }

    void OnBuyFinishedCallback(PurchaseResult result)
    {

        if(result.status == PurchaseStatus.SUCCESS)
        {
            IGoldItem goldItem = result.goldItem;

            // DNC Start - Add Gold Buyer
            DNCChartboostController.InitInterstitialEndLevelPrefs();
            // Stores the gold-buyer key with an empty string value on every successful purchase.
            PersistentStorage.SetString(ProfileDataSystem.PLAYER_GOLD_BUYER_KEY, string.Empty);

            int goldBoughtAmt = PersistentStorage.GetInt(BundleConstants.GOLDBUYER_EXTRA_CONDITION_STRING);
            // Keeps a running total of purchased gold that Bundle.FirstTimeBuyerExtraConditionMet
            // compares with 210: a stored 100 plus a 120 pack gives 220, and the condition no
            // longer holds.
            goldBoughtAmt = goldBoughtAmt + goldItem.CurrencyAmount;
            PersistentStorage.SetInt(BundleConstants.GOLDBUYER_EXTRA_CONDITION_STRING, goldBoughtAmt);              
            UnityEngine.Debug.Log("DNCCheck-OnBuyFinishedCallback Amount: " + goldBoughtAmt);

            // DNC End - Add Gold Buyer
            EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
            SoundManager.Instance.PlaySFX("gold_received");
        }
        else if(result.status == PurchaseStatus.ERROR)
        {
            // An error shows a generic dialog; a cancel shows nothing.
            GenericDialog dialog = DialogBuilder.CreateDialog("PURCHASE_ERROR_STRING",
                                                              DialogBuilder.DialogType.GENERIC_DIALOG);
            dialog.SetNeutralAction(null);
        }
        else if(result.status == PurchaseStatus.CANCELED)
        {
            
        }

        // For every status the purchase flag is cleared and the overlay hidden, so the next
        // BuyItem call can proceed.
        UnityEngine.Debug.Log("DNCCheck-OnBuyFinishedCallback: " + result.status.ToString());
        isPurchasingWindowExist = false;
        LoadingOverlay.Hide();

    }

    /// <summary>
    /// Sends verified purchases with a positive price to AdsEventCenter, then logs the gold amount
    /// to analytics.
    /// </summary>
    public void OnPurchaseVerifiedCallback(int amount, string transactionId, string productId, double price)
    {
        if(price > 0)
        {
            AdsEventCenter.GetInstance().Purchase(transactionId, productId, price);
        }

        // Any scene other than LevelWorldMap is reported as the races shop.
        Analytics.ScreenType screen = Application.loadedLevelName == "LevelWorldMap" ? Analytics.ScreenType.Shop_Worldmap : Analytics.ScreenType.Shop_Races;
        AnalyticsManager.Instance.MonetezationGetGold(amount, screen);
    }

	/// <summary>
	/// Only reports the gold to the sync controller; it does not call GiveGold and posts no event.
	/// </summary>
	public void GiveFreeGold(int amount, string reason) {
		if(PPLSDK.GoldStore == null) {
			return;
		} else {
			PPLSDK.GoldStore.GoldSyncController.reportAddGold(amount, reason);
		}
	}

    /// <summary>
    /// Reward defined on the rewards.json
    /// </summary>
    public int RedeemReward(string rewardId, int levelId = 0, bool updateGoldInstantly = true) {
        if(PPLSDK.GoldStore == null) {
            return 0;
        } else {
            // Returns whatever amount the reward manager gives back for the reward and level.
            int instance = PPLSDK.GoldStore.RewardManager.RedeemReward(rewardId, levelId);

            if(updateGoldInstantly) {
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
            }

            return instance;
        }
    }

    /// <summary>
    /// Unlike the other AddGold overload, this one does not report to the sync controller but
    /// always posts the gold event.
    /// </summary>
    public void AddGold(int valueToAdd){
        if(PPLSDK.GoldStore == null) {
            return;
        } else {
            PPLSDK.GoldStore.GiveGold(valueToAdd);
            EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
        }
    }

    public void DeductGold(int valueToDeduct){
        if(PPLSDK.GoldStore == null) {
            return;
        } else {
            // Spends without reporting a reason to the sync controller.
            PPLSDK.GoldStore.SpendGold(valueToDeduct);
            EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
        }
    }

    public bool HasEnoughGold(int valueToDeduct) {
        if(PPLSDK.GoldStore == null) {
            UnityEngine.Debug.Log("NULL PPLSDK - HasEnoughGold()");
            // A missing store allows spending only in debug builds.
            return UnityEngine.Debug.isDebugBuild ? true : false; // Keep the game alive.
        } else {
            int instance = PPLSDK.GoldStore.GetGoldLeft();
            // An exact balance is enough: with 50 gold, a cost of 50 gives true and 51 gives
            // false.
            return instance - valueToDeduct < 0 ? false : true;
        }
    }

    public bool HasEnoughHearts(){
        if(userItemController == null) {
            UnityEngine.Debug.Log("NULL PPLSDK - HasEnoughHearts()");
            return false;
        } else {
            // Counts regular hearts only; extra hearts stored in ItemStorage are not considered.
            return userItemController.Hearts<=0 ? false : true;
        }
    }

    public bool HasFullHearts() {
        if(userItemController == null) {
            UnityEngine.Debug.Log("NULL PPLSDK - HasFullHearts()");
            return false;
        } else {
            return userItemController.IsHeartFull();
        }
    }

    public TimeSpan GetNextHeartRefillTime() {
        if(userItemController == null) {
            UnityEngine.Debug.Log("NULL PPLSDK - GetNextHeartRefillTime()");
            // Without a controller the next refill is reported as zero time away.
            return new TimeSpan(0,0,0);
        } else {
            return userItemController.GetTimeToNextHeartFulfilment();
        }
    }
}
