/*
 * Store popup for refilling hearts. Initialize prices a refill at two gold per missing heart.
 * Update refreshes the refill timer every frame and re-prices when the heart count rises. With
 * enough gold, buying hides the view and calls PurchasingHelper.BuyHeart; without it, a
 * connectivity check routes to a gold store offer or an error dialog. Friend requests run behind a
 * loading overlay guarded by a timeout coroutine, and watching an ad or logging in to Facebook are
 * the other options offered.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeartStoreScreen : View
{
    #region Inspector Variables

    [SerializeField]
    UILabel lifeTimerLabel;

    [SerializeField]
    UILabel goldAmountLabel;

    [SerializeField]
    UIButton askFriendButton;

    [SerializeField]
    UIButton buyLifeButton;

    [SerializeField]
    UIButton connectFBButton;

    [SerializeField]
    AdsButton adsButton;

    [SerializeField]
    GameObject goldIconSprite;

    #endregion Inspector Variables

    /// <summary>
    /// Heart count cached by Initialize; Update compares the live count against it.
    /// </summary>
    int heartCount;
    int heartSlot;
    int addHeart;
    /// <summary>
    /// Refill price set by Initialize; on a successful purchase it is also divided by two to get
    /// the number of hearts added.
    /// </summary>
    int goldAmount;

    /// <summary>
    /// Seconds before RequestTimeOut hides the loading overlay if the friend request has not
    /// answered.
    /// </summary>
    float timeOut = 15f;
    Coroutine requestTimeOutRoutine;

    void Start()
    {
        // Logged-in players see ask-a-friend, and everyone else sees the connect button.
        SwitchView(PPLSDK.IsLoggedIn);

        adsButton.SelfActive(FyberAdsHelper.IsHeartAdsAvailable);

        // The gold icon marks a login reward that is still available.
        bool loginGoldAvailable = ProfileDataSystem.Instance.IsRewardAvailable("FB_Login_Reward", 0);
        goldIconSprite.SetActive(loginGoldAvailable);
    }

    void Update()
    {
        UpdateHeartRefillTime();
    }

    public void Initialize()
    {
        heartCount = ProfileDataSystem.Instance.GetHeartCount(true);
        heartSlot = PPLSDKConfig.inst.HeartSlot;
        // Example: 5 slots and 2 hearts give 3 missing and a price of 6 gold. At full hearts or
        // above, the price is zero or negative and the label is left blank.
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
        askFriendButton.gameObject.SetActive(isConnected);
        connectFBButton.gameObject.SetActive(!isConnected);
    }

    /// <summary>
    /// Leaves the back button without effect on this screen.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        //Empty method to override the back button behaviour which is defined in View.cs
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();

        SoundManager.Instance.PlaySFX ("big_popup_in");
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        // An interstitial is requested every time this store closes.
        DNCChartboostController.ShowInterstitial(DNCCBLocation.HeartStoreScreen);
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX ("big_popup_out");
    }

    public void OnCloseButtonClicked()
    {
        Hide();
        SoundManager.Instance.PlaySFX("button");
    }

    private void ShowGoldStorePanel()
    {
        // Shown before the check and hidden at the end of the callback whatever the status.
        LoadingOverlay.Show();
        
        NetworkChecker.Instance.CheckConnectivity((status) => {
            switch (status)
            {
                case InternetStatus.Connected:
                    // A first-time buyer bundle takes priority over the regular gold store.
                    if(Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING")) {
                        ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
                    } else {
                        ViewHandler.Instance.Show ("GetMoreGoldPanel");
                    }
                    break;
                case InternetStatus.BadInternet:
                    GenericDialog dialog = DialogBuilder.CreateDialog ("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
                    dialog.SetNeutralAction (null);
                    break;
                case InternetStatus.NoConnectivity:
                    dialog = DialogBuilder.CreateDialog ("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
                    dialog.SetNeutralAction (null);
                    break;
            }

            LoadingOverlay.Hide();
        });
    }

    public void OnBuyLifeButtonClick()
    {
        SoundManager.Instance.PlaySFX("button");

        // At full hearts the button only closes the store.
        if (ProfileDataSystem.Instance.HasFullHearts())
        {
            Hide();
            return;
        }

        // goldAmount comes from the last Initialize call, so Initialize must run first to price
        // the refill.
        if (ProfileDataSystem.Instance.HasEnoughGold(goldAmount))
        {
            Hide();

            int heartCount = ProfileDataSystem.Instance.GetHeartCount(true);
            int heartSlot = PPLSDKConfig.inst.HeartSlot;
            // Recomputed from live data rather than the cached fields, so the request matches the
            // current heart count.
            int addHeart = heartSlot - heartCount;
            
            PurchasingHelper.BuyHeart(addHeart, 2, (bool success) => {
                if (success)
                {
                    AnalyticsManager.Instance.MonetezationGetItem(PELRODORAnalytics.ItemId.RefillHeart.ToString());
                    // Uses the cached price, so 6 gold gives 6 / 2 = 3 hearts.
                    UserItemHandler.GetInstance().Controller.AddHeart((uint)(goldAmount / 2));
                    Debug.Log("Bought! Heart Refilled!");
                }
                else
                {
                    Debug.LogError("PurchasingHelper.BuyHeart - FAILED buyheart");
                }
            });
        }
        else
        {
            ShowGoldStorePanel();
            AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.RefillHeart.ToString());
        }
    }

    public void OnConnectToFacebook()
    {
        SoundManager.Instance.PlaySFX("button");
        // Disabled until the login callback returns, so repeated taps start no second login.
        connectFBButton.isEnabled = false;

        SocialInitialization.Instance.FacebookLogin ((bool success) => {
            LoginResultAction.HandleResult (success, "LevelWorldMap");
            connectFBButton.isEnabled = true;
        }, PELRODORAnalytics.FbLoginScreen.HeartStoreScreen);
    }

    public void OnAskFriendButtonClick()
    {
        SoundManager.Instance.PlaySFX("button");
        LoadingOverlay.Show();
        
        NetworkChecker.Instance.CheckConnectivity((status) => {
            switch (status)
            {
                case InternetStatus.Connected:
                    LoadingOverlay.Show();
                    // The coroutine hides the overlay after timeOut seconds unless
                    // OnAskItemCallback has already stopped it.
                    requestTimeOutRoutine = StartCoroutine(RequestTimeOut(timeOut));
                    PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, OnAskItemCallback, LevelProgressionManager.Instance.GetCurrentLevel());
                    break;
                case InternetStatus.BadInternet:
                    GenericDialog dialog = DialogBuilder.CreateDialog ("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
                    dialog.SetNeutralAction (null);
                    break;
                case InternetStatus.NoConnectivity:
                    dialog = DialogBuilder.CreateDialog ("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
                    dialog.SetNeutralAction (null);
                    break;
            }

            LoadingOverlay.Hide();
        });
    }
    
    public void OnWatchAdsButtonClick()
    {
        // Availability is checked again at tap time, since it may have changed since Start.
        if (FyberAdsHelper.IsHeartAdsAvailable)
        {
            SoundManager.Instance.PlaySFX("button");
            FyberAdsHelper.ShowAdsWithHeartReward("outOfHearts", true);
        }
        else
        {
            SoundManager.Instance.PlaySFX("button_locked");
        }
    }

    private void OnAskItemCallback(bool success)
    {
        // Request tracking is sent only for successful requests outside debug builds.
        if (success && !Debug.isDebugBuild)
            AppsFlyerUtil.TrackRequestHeart();

        // Stops the pending timeout so it cannot hide an overlay shown later.
        if (requestTimeOutRoutine != null)
        {
            StopCoroutine(requestTimeOutRoutine);
            requestTimeOutRoutine = null;
        }
        LoadingOverlay.Hide();
    }

    private void UpdateHeartRefillTime()
    {
        if (ProfileDataSystem.Instance.HasFullHearts())
        {
            lifeTimerLabel.text = string.Empty;
        }
        else
        {
            TimeSpan remainingTime = ProfileDataSystem.Instance.GetNextHeartRefillTime();
            string minutes = remainingTime.Minutes.ToString("00");
            // The seconds are shifted up by one, so 2 minutes 30.4 seconds left shows 02:31.
            string seconds = (remainingTime.Seconds + 1).ToString("00");
            lifeTimerLabel.text = string.Format("{0}:{1}", minutes, seconds);
        }

        // A refill since the last pricing lowers the number of missing hearts, so the price and
        // the cached count are recomputed.
        if(ProfileDataSystem.Instance.GetHeartCount(true) > heartCount)
        {
            Initialize();
        }
        
    }

    IEnumerator RequestTimeOut(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadingOverlay.Hide();
    }
}
