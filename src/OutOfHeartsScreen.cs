/*
 * Out-of-hearts popup. Initialize caches the heart count and prices the missing hearts at two gold
 * each. Update redraws the refill countdown every frame and reruns Initialize when the heart count
 * rises above the cached value. The buttons buy hearts with gold (opening the gold store after a
 * connectivity check if gold is short), ask friends after a connectivity check, log in to
 * Facebook, or play a rewarded ad. Hiding the view requests a Chartboost interstitial.
 */
using System;
using UnityEngine;

public class OutOfHeartsScreen : View
{
    [SerializeField] private UILabel lifeTimerLabel;
    [SerializeField] private UILabel goldAmountLabel;
    [SerializeField] private UIButton askFriendButton;
    [SerializeField] private UIButton buyLifeButton;
    [SerializeField] private UIButton connectFBButton;
    [SerializeField] private AdsButton adsButton;
    [SerializeField] private GameObject goldIconSprite;

    /// <summary>
    /// Snapshot taken by Initialize. UpdateHeartRefillTime compares the live count against it to
    /// detect a refill.
    /// </summary>
    private int heartCount;
    private int heartSlot;
    private int addHeart;
    /// <summary>
    /// Gold price for refilling every missing heart, always twice addHeart. It is only meaningful
    /// after Initialize has run.
    /// </summary>
    private int goldAmount;

    private void OnEnable()
    {
        SoundManager.Instance.PlaySFX("big_popup_in", 0f, 1f);
    }

    private void Start()
    {
        // Exactly one of the ask-friend and connect-Facebook buttons is shown, depending on login
        // state. The gold icon appears only while the Facebook login reward is still available.
        SwitchView(PPLSDK.IsLoggedIn);
        adsButton.SelfActive(FyberAdsHelper.IsHeartAdsAvailable);
        var isFbAvailable = ProfileDataSystem.Instance.IsRewardAvailable("FB_Login_Reward", 0);
        goldIconSprite.SetActive(isFbAvailable);
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        DNCChartboostController.ShowInterstitial(DNCCBLocation.OutOfHeartScreen);
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("big_popup_out", 0, 1);
    }

    public void Initialize()
    {
        heartCount = ProfileDataSystem.Instance.GetHeartCount(true);
        heartSlot = PPLSDKConfig.inst.HeartSlot;
        // Example: a slot count of 5 and 2 hearts give addHeart 3 and goldAmount 6, so the label
        // shows "6". With full hearts, or more hearts than slots, goldAmount is zero or negative
        // and the label is emptied.
        addHeart = heartSlot - heartCount;
        goldAmount = addHeart * 2;

        if (goldAmount > 0)
        {
            goldAmountLabel.text = goldAmount.ToString();
        }
        else
        {
            goldAmountLabel.text = string.Empty;
        }
    }

    public void SwitchView(bool isConnected)
    {
        // The two buttons are always toggled in opposite states.
        askFriendButton.gameObject.SetActive(isConnected);
        connectFBButton.gameObject.SetActive(!isConnected);
    }

    private void Update()
    {
        UpdateHeartRefillTime();
    }

    private void ShowGoldStorePanel()
    {
        // The overlay covers the connectivity check. It is hidden after the switch whatever the
        // status, including a status that matches no case and opens nothing.
        LoadingOverlay.Show();
        NetworkChecker.Instance.CheckConnectivity(status =>
        {
            switch (status)
            {
                case InternetStatus.Connected:
                    // The first-time buyer offer takes precedence over the general gold panel
                    // while that bundle is available.
                    if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
                    {
                        ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
                    }
                    else
                    {
                        ViewHandler.Instance.Show("GetMoreGoldPanel");
                    }
                    break;
                case InternetStatus.BadInternet:
                    var dialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING",
                        DialogBuilder.DialogType.GENERIC_DIALOG);
                    dialog.SetNeutralAction(null);
                    break;
                case InternetStatus.NoConnectivity:
                    dialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_STRING",
                        DialogBuilder.DialogType.GENERIC_DIALOG);
                    dialog.SetNeutralAction(null);
                    break;
            }

            LoadingOverlay.Hide();
        });
    }

    #region Off-Game Controls
    public void OnCloseButtonClick()
    {
        this.Hide();
        SoundManager.Instance.PlaySFX("button", 0f, 1f);
    }

    public void OnBuyLifeButtonClick()
    {
        SoundManager.Instance.PlaySFX("button", 0f, 1f);

        // With full hearts the click only plays its sound and the popup stays open.
        if (ProfileDataSystem.Instance.HasFullHearts())
        {
            return;
        }

        if (ProfileDataSystem.Instance.HasEnoughGold(goldAmount))
        {
            // The affordability check uses the cached goldAmount, but the number of hearts to buy
            // is recomputed here from GetMaxHeartSlot and the current count.
            var spawnHeart = ProfileDataSystem.Instance.GetMaxHeartSlot() -
                             ProfileDataSystem.Instance.GetHeartCount(true);
            PurchasingHelper.BuyHeart(spawnHeart, 2, success =>
            {
                if (success)
                {
                    // goldAmount / 2 equals the cached addHeart, for example 6 / 2 = 3 hearts.
                    UserItemHandler.GetInstance().Controller.AddHeart((uint)(goldAmount / 2));
                }
                else
                {
                    Debug.LogError("PurchasingHelper.BuyHeart FAILED - buyHearts " + spawnHeart);
                }
            });

            // The popup hides immediately after the purchase starts and does not wait for the
            // callback.
            this.Hide();
        }
        else
        {
            ShowGoldStorePanel();
        }
    }

    public void OnConnectToFacebook()
    {
        SoundManager.Instance.PlaySFX("button", 0f, 1f);
        SocialInitialization.Instance.FacebookLogin(success =>
        {
            if (success)
            {
                // Which screen gets its friend pane switched depends on the loaded scene: the
                // results panel in GameScene, otherwise the level briefing panel. The cast assumes
                // that view is active and has that type.
                if (Application.loadedLevelName == "GameScene")
                {
                    var l = (ResultsUIScreen)ViewHandler.Instance.FindActiveView("ResultsUIPanel");
                    l.SwitchFriendPaneView(true);
                }
                else
                {
                    var i = (LevelObjectiveScreen)ViewHandler.Instance.FindActiveView(
                        "LevelBriefingScreenPanel");
                    i.SwitchFriendPaneView(true);
                }

                // The popup closes only after a successful login; after a failed login it stays
                // open.
                Hide();
            }
        }, PELRODORAnalytics.FbLoginScreen.OutOfHeartScreen);
    }

    public void OnAskFriendButtonClick()
    {
        SoundManager.Instance.PlaySFX("button", 0f, 1f);
        LoadingOverlay.Show();
        NetworkChecker.Instance.CheckConnectivity(status =>
        {
            switch (status)
            {
                case InternetStatus.Connected:
                    // OnAskItemCallback hides the overlay again once the request completes, in
                    // addition to the hide that follows this switch.
                    PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, OnAskItemCallback, LevelProgressionManager.Instance.GetCurrentLevel());
                    break;
                case InternetStatus.BadInternet:
                    var dialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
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

    public void OnWatchAdsButtonClick()
    {
        // Availability is checked again at click time because Start sets the ad button's
        // visibility only once.
        if(FyberAdsHelper.IsHeartAdsAvailable)
        {
            SoundManager.Instance.PlaySFX("button", 0f, 1f);
            FyberAdsHelper.ShowAdsWithHeartReward("outOfHearts", true);
        }
        else
        {
            SoundManager.Instance.PlaySFX("button_locked", 0f, 1f);
        }
        
    }

    private void OnAskItemCallback(bool success)
    {
        // The success flag is ignored, so the analytics event is recorded for failed requests too.
        AnalyticsManager.Instance.ViralityRequestHeart();
        LoadingOverlay.Hide();
    }

    #endregion

    /// <summary>
    /// Runs every frame. If hearts are full, the timer label is cleared.
    /// </summary>
    private void UpdateHeartRefillTime()
    {
        if (ProfileDataSystem.Instance.HasFullHearts())
        {
            lifeTimerLabel.text = string.Empty;
        }
        else
        {
            var timespan = ProfileDataSystem.Instance.GetNextHeartRefillTime();
            // Only the minutes and seconds parts of the TimeSpan are shown, so any hours are
            // dropped.
            var mins = timespan.Minutes.ToString("00"); ;
            // Adding one rounds the displayed seconds up. For example, 2 min 14.6 s gives Seconds
            // 14 and shows "in 02:15".
            var secs = (timespan.Seconds + 1).ToString("00");
            lifeTimerLabel.text = String.Format("in {0}:{1}", mins, secs);
        }

        // A refilled heart raises the live count above the cache, so Initialize re-caches it and
        // reprices the purchase. A drop in hearts does not trigger this.
        if (ProfileDataSystem.Instance.GetHeartCount(true) > heartCount)
        {
            Initialize();
        }
    }
}
