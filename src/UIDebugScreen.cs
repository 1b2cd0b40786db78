/*
 * Serves as a debug screen that switches between tab objects and opens other panels by name for
 * inspection. Start shows the first tab, and the three tab handlers show tabs 0, 1 and 2. Every
 * other click handler asks ViewHandler to show one panel by its string name with no properties, so
 * that string is the only link to the panel it opens.
 */
using UnityEngine;

public class UIDebugScreen : View {

    /// <summary>
    /// Tab roots in inspector order; tab 0 is shown at start, so the array needs at least one
    /// element, and three for every tab button to work.
    /// </summary>
    [SerializeField] private GameObject[] objectTabs;

    private void Start()
    {
        // Start runs only once, when the object is first enabled, so the first tab is shown at
        // that point.
        SelectTab(0);
    }

    /// <summary>
    /// Deactivates every tab, then activates only the requested one, so exactly one tab is visible;
    /// an index at or past the array length throws IndexOutOfRangeException after all tabs have
    /// already been hidden.
    /// </summary>
    private void SelectTab(int index)
    {
        for (int i = 0; i < objectTabs.Length; i++)
        {
            objectTabs[i].SetActive(false);
        }

        objectTabs[index].SetActive(true);
    }

    public void OnTab1Clicked()
    {
        SelectTab(0);
    }

    public void OnTab2Clicked()
    {
        SelectTab(1);
    }

    public void OnTab3Clicked()
    {
        SelectTab(2);
    }

    public void OnLevelObjectiveClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("LevelBriefingScreenPanel");
    }

    public void OnResultsClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ResultsUIPanel");
    }

    public void OnDragonStoreClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ShoppingPanel");
    }

    public void OnGoldStoreClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("GetMoreGoldPanel");
    }

    public void OnHowToPlayClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("HelpPanel");
    }

    public void OnHeartStoreClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("HeartStorePanel");
    }

    /// <summary>
    /// The same panel name UnlockChapterScreen shows when a player who is not logged in asks
    /// friends for help.
    /// </summary>
    public void OnFBConnectClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ConnectFbPanel");
    }

    public void OnLevelBriefingClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ObjectiveSummaryPanel");
    }

    public void OnWorldMapHUDClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("LevelSelectHUDPanel");
    }

    public void OnOutOfMovesClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("OutOfMovesPanel");
    }

    public void OnOutOfHeartsClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("OutofHeartsPanel");
    }

    public void OnPauseClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("PausePanel");
    }

    public void OnBoosterInfoClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("BoosterInfoPanel");
    }

    public void OnSupportFriendsClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("SupportFriendPanel");
    }

    public void OnNoConnectionClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ConnectionLostPanel");
    }

    public void OnRateUsClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("RateUsPanel");
    }

    public void OnChapterGateClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("NewChapterGatePanel");
    }

    public void OnKeyRewardClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ChapterGateCongratsPanel");
    }

    public void OnGoldRewardClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("GoldRewardPopupPanel");
    }

    public void OnFirstTimeBuyClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("1stTimeBuyerOfferPanel");
    }

    public void OnGoldHeartClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("GoldPlusMaxHeartPanel");
    }

    public void OnLongRunClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("LongRunBundlePanel");
    }

    public void OnStarterClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("StarterPackagePanel");
    }

    public void OnBundleWindowClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("BundleWindowPanel");
    }

    public void OnAskFriendsClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("AskFriendsPanel");
    }

    public void OnComingSoonClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ComingSoonPanel");
    }

    public void OnShopInfoClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ShopInfoPanel");
    }

    public void OnShopItemBoughtClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("ShopItemBoughtPanel");
    }

    /// <summary>
    /// UnlockChapterScreen opens this panel and then calls UpdateDisplay on it with a gate level;
    /// opened from here, that call doesn't happen, so the panel keeps whatever it already showed.
    /// </summary>
    public void OnBuyAllTorchClicked()
    {
        ViewHandler.Instance.ShowViewWithNullProperty("BuyAllTorchPanel");
    }

    public void OnDailyQuestsClicked()
    {
        // Like every handler above, this passes no properties, so the panel opens with its default
        // state.
        ViewHandler.Instance.ShowViewWithNullProperty("DailyQuestPanel");
    }
}
