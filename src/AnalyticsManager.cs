/*
 * Owns the game's PELRODORAnalytics object, connects it to outside analytics and ad-tracking
 * services, and exposes one method per tracked player action. The singleton is made on demand and
 * kept across scene loads. Start decides whether this is a release build and fills the product
 * name and price tables. Initialize, run afterwards, creates the analytics object, registers
 * Facebook, Google and Flurry bridges with AnalyticsCenter, and registers Facebook, Google and
 * AppsFlyer trackers with AdsEventCenter. Every tracking method returns without sending unless
 * IsReleaseBuild is true, and the level-related ones read current level state from
 * GravityAnalytics.
 */
using System;
using System.Collections.Generic;

using com.ootii.Messages;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	private static AnalyticsManager instance = null;
	/// <summary>
	/// Passed unchanged to both the Google analytics bridge and the Google ad tracker in
	/// InitializeMultiPlatformAnalytics.
	/// </summary>
	public GoogleAnalyticsV3 googleAnalyticsV3 = null;
	private PELRODORAnalytics pelrodorAnalytics;

	/// <summary>
	/// These map product id to display name and product id to default price. SetAppsFlyerDicts
	/// builds both in Start, and they are handed to the AppsFlyer tracker, so Initialize must run
	/// after Start or the tracker gets null.
	/// </summary>
	private Dictionary<string, string> productIdNameDict;
    private Dictionary<string, float> productIdDefaultPrice;

    private bool isReleaseBuild;
    /// <summary>
    /// Id of an application whose presence on the device, as reported by AppDetection, turns
    /// release mode off in Start.
    /// </summary>
    private string DISABLE_ADS_ID = "ppl.unity.disableanalytics";

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static AnalyticsManager Instance
	{
		// Creates the GameObject and component on first use. Awake runs inside AddComponent and
		// also assigns instance, so the assignment below stores the same object.
		get {
			if(instance == null) {
				GameObject c = new GameObject("AnalyticsManager");
				c.AddComponent<AnalyticsManager>();
				instance = c.GetComponent<AnalyticsManager>();
			}
			
			return instance;
		}
	}


    

    public static bool IsReleaseBuild {
        get {            
            // False in the editor regardless of the flag. It reads the static instance field
            // directly, so the manager must already exist. It stays false until Start has set
            // isReleaseBuild, so every tracking call made earlier is dropped.
            return !Application.isEditor && instance.isReleaseBuild;
        }
    }   

	void Awake()
	{
		DontDestroyOnLoad(this);

		// Only the first manager to wake becomes the singleton; any later one is still kept across
		// loads but is not returned by Instance.
		if(instance == null) {
			instance = this;
		}
    }

    void Start()
    {
        isReleaseBuild = !AppDetection.GetInstance().HasApplication(DISABLE_ADS_ID);
        Debug.LogWarning("IsReleaseBuild: " + IsReleaseBuild);

        SetAppsFlyerDicts();
    }
	
    /// <summary>
    /// Gets the analytics.
    /// </summary>
    /// <returns>The analytics.</returns>
    public PELRODORAnalytics GetAnalytics()
    {        
        return this.pelrodorAnalytics;
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
	public void Initialize()
	{
		Debug.Log("PELRODORCheck-AnalyticsManager[Initialize]");
		// Each call creates a new analytics object. AnalyticsDataStorage copies the reference once
		// in its Awake, so calling Initialize again after the storage exists leaves the storage on
		// the older object. The retention call below also checks IsReleaseBuild, so it only sends
		// if Start has already run.
		pelrodorAnalytics = new PELRODORAnalytics();

		// set timestamp
		RetentionInitTimetoInteract();

		// defined all analytic events on PELRODOR_Analytics.cs
		instance.GetAnalytics().PELRODORInitialize();

		// Adds analytics bridge/services
		InitializeMultiPlatformAnalytics();
	}

	/// <summary>
	/// Initializes the multi platform analytics.
	/// </summary>
	private void InitializeMultiPlatformAnalytics()
	{	
		// add facebook analytics service bridge
		AnalyticsBridge_Facebook facebook = new AnalyticsBridge_Facebook();
		AnalyticsCenter.getInstance().addServiceBridge(facebook);

		// add google analytics service bridge
		AnalyticsBridge_Google goog = new AnalyticsBridge_Google(googleAnalyticsV3);
		AnalyticsCenter.getInstance().addServiceBridge(goog);
		
		// add flurry analytics service bridge
		AnalyticsBridge_Flurry_Android flurry = new AnalyticsBridge_Flurry_Android();
		var flurryAPIKey = "FLURRY_API_KEY_PLACEHOLDER";
        // Flurry receives its key through setData under the "APIKey" entry before it is
        // registered.
        flurry.setData(new Dictionary<string, string>(){ { "APIKey", flurryAPIKey } });
		AnalyticsCenter.getInstance().addServiceBridge(flurry);
			
        // Started only after all three bridges are registered.
        AnalyticsCenter.getInstance().startSession();


        //------------------------------START: FACEBOOK ADS EVENT TRACKING -------------------------------//
        //FACEBOOK - ADS EVENT TRACKING//
        try
        {
            //get machine api version
            string systemInfo = SystemInfo.operatingSystem;
            Debug.Log("Full API: " + systemInfo);
            // Takes the two characters after the first '-' as the API level. Example: a string
            // containing "API-19 (" with no earlier '-' yields "19" and then 19. A missing '-',
            // fewer than two characters after it, or non-digits make Split, Substring or int.Parse
            // throw. The catch turns that into a log, and no Facebook ad tracker is added.
            string apiLevel = systemInfo.Split('-')[1].Substring(0, 2);
            if (!string.IsNullOrEmpty(apiLevel) && apiLevel.Length <= 2)
            {
                int apiLevelInt = int.Parse(apiLevel);
                Debug.Log("API Level: " + apiLevelInt);
                // The Facebook ad tracker is added for levels 16 and above or below 11, so 19 adds
                // it and 14 does not.
                if (apiLevelInt > 15 || apiLevelInt < 11)
                {
                    FacebookAdsEventTracker ADS_EventFacebookTracker = new FacebookAdsEventTracker();
                    AdsEventCenter.GetInstance().AddTracker(ADS_EventFacebookTracker);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Cannot detect api version " + e);
        }
        
        //------------------------------END: FACEBOOK ADS EVENT TRACKING -------------------------------//


        //------------------------------START: GOOGLE ADS EVENT TRACKING -------------------------------//
        GoogleAdsEventTracker ADS_EventGoogleTracker = new GoogleAdsEventTracker(googleAnalyticsV3);
        // The Google ad tracker is registered regardless of the detected API level.
        AdsEventCenter.GetInstance().AddTracker(ADS_EventGoogleTracker);
        //------------------------------END: GOOGLE ADS EVENT TRACKING -------------------------------//


        //------------------------------START: APPSFLYER EVENT TRACKING -------------------------------//
        string uidHashed = string.Empty;
        string MYAPPSFLYER_APP_ID = "APPSFLYER_APP_ID_PLACEHOLDER"; 

        // Gets the product tables built in Start and an empty hashed user id. ActivateApp is sent
        // only after all ad trackers have been added.
        AppsFlyerAdsEventTracker ADS_EventAppsflyerTracker = new PELRODORAppsflyerAdEventTracker(MYAPPSFLYER_APP_ID, productIdNameDict, productIdDefaultPrice, uidHashed);
        AdsEventCenter.GetInstance().AddTracker(ADS_EventAppsflyerTracker);
        //------------------------------END: APPSFLYER EVENT TRACKING -------------------------------//

		//------------------------------START: SEND ADS INIT EVENT -------------------------//
		AdsEventCenter.GetInstance().ActivateApp();
		//------------------------------END: SEND ADS INIT EVENT -------------------------//

	}

    private void SetAppsFlyerDicts()
    {
        //------------------------------APP FLYER ITEM DICT-----------------------//
        // INIT DICTIONARY
        this.productIdNameDict = new Dictionary<string, string>();
        this.productIdDefaultPrice = new Dictionary<string, float>();

        //NORMAL STORE
        string[] goldIds = new string[]{"hard.currency.15", "hard.currency.50", "hard.currency.210", "hard.currency.560", "hard.currency.1200"};
        string[] goldNames = new string[]{"15 Gold Pieces", "50 Gold Pieces", "210 Gold Pieces", "560 Gold Pieces", "1200 Gold Pieces"};
        float[] goldPrice = new float[]{1.99f, 4.99f, 19.99f, 49.99f, 99.99f};

        for (int idx = 0; idx < goldIds.Length; idx++)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so every product id must
            // be unique across all groups below. The dictionaries are recreated at the top, so
            // running this method again does not collide with earlier entries.
            this.productIdNameDict.Add(AddItemPreffix(goldIds[idx]), goldNames[idx]);
            this.productIdDefaultPrice.Add(AddItemPreffix(goldIds[idx]), goldPrice[idx]);
        }

        string[] goldIdsPromo = new string[]{"hard.currency.promo.15", "hard.currency.promo.50", "hard.currency.promo.210", "hard.currency.promo.560", "hard.currency.promo.1200"};
        string[] goldNamesPromo = new string[]{"FirstTimeOffer 27 Gold", "FirstTimeOffer 88 Gold", "FirstTimeOffer 368 Gold", "FirstTimeOffer 980 Gold", "FirstTimeOffer 2100 Gold"};
        // Promo products use the same prices as the normal tier at the same index.
        float[] goldPricePromo = new float[]{1.99f, 4.99f, 19.99f, 49.99f, 99.99f};

        for (int idx = 0; idx < goldIdsPromo.Length; idx++)
        {
            this.productIdNameDict.Add(AddItemPreffix(goldIdsPromo[idx]), goldNamesPromo[idx]);
            this.productIdDefaultPrice.Add(AddItemPreffix(goldIdsPromo[idx]), goldPricePromo[idx]);
        }

        //SPECIAL TIMED STORE
        this.productIdNameDict.Add(AddItemPreffix("hard.currency.starterpackage"), "Starter Package");
        // Each id needs an entry in both dictionaries; name and price are added in separate
        // statements here.
        this.productIdNameDict.Add(AddItemPreffix("hard.currency.starterboosterprice"), "Starter Package Original Price"); 
        
        this.productIdDefaultPrice.Add(AddItemPreffix("hard.currency.starterpackage"), 0.99f);
        this.productIdDefaultPrice.Add(AddItemPreffix("hard.currency.starterboosterprice"), 4.99f); 

        this.productIdNameDict.Add(AddItemPreffix("hard.currency.270"), "MaxHeart Pack");
        this.productIdDefaultPrice.Add(AddItemPreffix("hard.currency.270"), 19.99f); 

        this.productIdNameDict.Add(AddItemPreffix("hard.currency.620"), "LongRun Pack");
        this.productIdDefaultPrice.Add(AddItemPreffix("hard.currency.620"), 43.99f); 
        
        //------------------------------APP FLYER ITEM DICT-----------------------//
    }

    private string AddItemPreffix(string itemId)
    {
        // Returns the id unchanged, so the dictionary keys are the raw product ids.
        return itemId;
    }

    /// <summary>
    /// Retention tracking starts here
    /// </summary>
    public void RetentionOpenApp()
	{
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.OpenApp();
    }
    
    /// <summary>
    /// Retention tracking on play level here
    /// </summary>
    public void RetentionStartGame()
    {
        if (!IsReleaseBuild) {
            return;
        }
                
        int levelTarget = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.OBJECTIVE_GOAL);
        int levelNumber = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.LEVEL);
        string levelType = GravityAnalytics.Instance.GetStringData(GravityAnalyticsKeys.OBJECTIVE_TYPE);
        // Level data comes from whatever GravityAnalytics currently holds, so this must be called
        // after that state is set for the level being started.
        bool isPlayRetry = GravityAnalytics.Instance.GetBoolData(GravityAnalyticsKeys.IS_RETRY);	

        if(isPlayRetry) {
            Debug.LogWarning("Analytics-RetentionStartGame [Retry]");
        }
		
		// The source screen is chosen by scene name: "GameScene" gives LevelSelect_MapMode, and
		// any other scene gives LevelSelect_PrizeMode.
		Analytics.ScreenType fromScreen = (Application.loadedLevelName == "GameScene") ? Analytics.ScreenType.LevelSelect_MapMode : Analytics.ScreenType.LevelSelect_PrizeMode;
        pelrodorAnalytics.PlayLevel(levelNumber, levelType, levelTarget, isPlayRetry, fromScreen);       
    }
    
    /// <summary>
    /// Retention tracking on heart run out
    /// </summary>
    public void RetentionHeartRunOutFirst()
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.HeartOut();
    }

    /// <summary>
    /// Retention tracking on official fb page visit
    /// </summary>
    /// <param name="fromScreen">From screen.</param>
    public void RetentionFacebookVisit(Analytics.ScreenType fromScreen)
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.VisitLink(fromScreen);
    }

    /// <summary>
    /// Retention tracking on App Install - detecting first interacts
    /// </summary>
    public void RetentionInitTimetoInteract()
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.OpenAppFresh();
        // OpenAppFresh is sent on every release-build call; only the "FirstInteract" entry is
        // written once, when it is not stored yet.
        PersistentStorage.SetStringIfNotExist("FirstInteract", string.Empty);
    }

    /// <summary>
    /// Virality tracking on FB login
    /// </summary>
    public void ViralityFBLogin()
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.FBLogin();
    }
    
    /// <summary>
    /// Virality tracking on FB logout
    /// </summary>
    public void ViralityFBLogout()
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.FBLogout();
    }
    
    /// <summary>
    /// Virality tracking on gifts inbox (passport and minimove requests), view. id not required
    /// </summary>
    public void ViralityViewMessages()
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.ViewMessage();
    }
    
    /// <summary>
    /// Virality tracking on gifts inbox (passport and minimove requests), accept. id not required
    /// </summary>
    public void ViralityAcceptMessages(bool isAcceptMessages)
    {
        if (!IsReleaseBuild) {
            return;
        }
        
        pelrodorAnalytics.AcceptMessage(isAcceptMessages);
    }

    /// <summary>
    /// Virality tracking on passport requests
    /// </summary>
    public void ViralitySendPassportRequest()
    {
        if (!IsReleaseBuild) {
            return;
        }

        // Passport requests go through the generic ViralAction call with an action-type value,
        // while sending a passport has its own SendPassport method.
        this.pelrodorAnalytics.ViralAction(Analytics.ViralActionType.Action_310_RequestPassport);
    }

    /// <summary>
    /// Virality tracking on passport send
    /// </summary>
    public void ViralitySendPassport()
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.SendPassport();
    }

    /// <summary>
    /// Virality tracking on send hearts
    /// </summary>
    public void ViralitySendHearts()
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.ViralAction(Analytics.ViralActionType.Action_306_SendHeart);
    }

    /// <summary>
    /// Virality tracking on request hearts
    /// </summary>
    public void ViralityRequestHeart()
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.ViralAction(Analytics.ViralActionType.Action_304_RequestHeart);
    }
    
    /// <summary>
    /// Virality tracking on send moves
    /// </summary>
    public void ViralitySendMoves()
    {
        if (!IsReleaseBuild) {
            return;
        }

        this.pelrodorAnalytics.ViralAction(Analytics.ViralActionType.Action_305_SendMove);
    }

    /// <summary>
    /// LevelDesign event tracking starts here
    /// </summary>
    public void LevelDesignLevelSuccess()
    {
        // Also skips when the "LevelWorldMap" scene is loaded.
        if (!IsReleaseBuild || Application.loadedLevelName == "LevelWorldMap") {
            return;
        }

        UserProgressController progressController = UserProgressHandler.GetInstance().Controller;
        int levelNumber = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.LEVEL);
        
        // anything greater than 10k is considered non-main levels
        // we're not tracking events for this ones
        if(levelNumber > 10000) {
            return;
        }
        int score = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SCORE);
        int playCount = progressController.GetLevelPlayCount(levelNumber);
        int movesUsed = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.MOVES_USED);
        int movesLimit = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.MOVES_LIMIT);
        
        // Get star rating
        int starRatings = 0;
        GravityCore.GravityScoreReqData scoreReqData = GamePlayManager.Instance.ScoreReqData;
        // Thresholds are checked in ascending order, and each match overwrites the last. Example:
        // with oneStar 1000, twoStar 2000, threeStar 3000 and a score of 2500, the result is 2; a
        // score under oneStar stays 0.
        if (score >= scoreReqData.oneStar) {
            starRatings = 1;
        }
        if (score >= scoreReqData.twoStar) {
            starRatings = 2;
        }
        if (score >= scoreReqData.threeStar) {
            starRatings = 3;
        }
        
        // The star rating goes in the fourth position and the play count in the fifth; the move
        // limit is sent as a string.
        pelrodorAnalytics.LevelSuccess(score, movesUsed, movesLimit.ToString(), starRatings, playCount);
    }

    /// <summary>
    /// Ons the level failed.
    /// </summary>
    public void LevelDesignLevelFailed()
    {
        if (!IsReleaseBuild) {
            return;
        }

        int levelNumber = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.LEVEL);
        int score = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SCORE);
        int objectiveGoal = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.OBJECTIVE_GOAL);
        int objectiveCurrent = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.OBJECTIVE_CURRENT);
        int screenScrollDepth = GravityInGame.GamePlayVariables.currentScrollArea;
        float percentCompleted = GravityAnalytics.Instance.GetFloatData(GravityAnalyticsKeys.COMPLETION);
    
        // Scroll depth comes from GamePlayVariables rather than GravityAnalytics and is passed as
        // the third argument.
        pelrodorAnalytics.LevelFailed(score, percentCompleted, screenScrollDepth);
    }

    /// <summary>
    /// record gameboard sweep action
    /// </summary>
    public void LevelDesignGameBoardAction(string gameBoardAction)
    {
        if (!IsReleaseBuild) {
            return;
        }

        // The action name is forwarded as is, one event per call; AnalyticsDataStorage's
        // GameBoardEvent sends through this same analytics method.
        pelrodorAnalytics.GameBoardAction(gameBoardAction);
    }
    
    /// <summary>
    /// Starts tracking level objective data
    /// </summary>	
    public void LevelDesignObjectiveCount()
    {
        if (!IsReleaseBuild) {
            return;
        }

        int levelNumber = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.LEVEL);
        int objectiveGoal = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.OBJECTIVE_GOAL);
        int objectiveCurrent = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.OBJECTIVE_CURRENT);

        // Sends two separate events for the same level: the goal first, then the current count.
        pelrodorAnalytics.LevelObjectiveCount(levelNumber, objectiveGoal);
        pelrodorAnalytics.LevelObjectiveCollected(levelNumber, objectiveCurrent);
    }

    /// <summary>
    /// MonetizationSelectItem - (id of the item that was selected, not the item itself being 'selected')
    /// </summary>
    public void MonetizationSelectItem(string itemId)
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.SelectItem(itemId);
    }

    public void MonetezationGetItem(string itemId)
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.GetItem(itemId);
    }

    public void MonetezationSelectGold(int goldAmount)
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.SelectGold(goldAmount);
    }

    public void MonetezationGetGold(int goldAmount, Analytics.ScreenType screen)
    {
        if (!IsReleaseBuild) {
            return;
        }

        pelrodorAnalytics.GetGold(goldAmount, screen);
    }

    /// <summary>
    /// Quests the tracking stuffs
    /// </summary>
    public void ReportQuest(string questId, PELRODORAnalytics.QuestResult result)
    {
        if (!IsReleaseBuild) {
            return;
        }

        int levelNumber = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.LEVEL);
        
        // The chapter is derived from the level number read above, so both reflect the same
        // GravityAnalytics state.
        int chapter = LevelProgressionManager.Instance.DetermineChapterNumber(levelNumber);

        pelrodorAnalytics.ReportQuestProgress(levelNumber, questId, result, chapter);
    }
}
