/*
 * A persistent singleton that starts the PPLSDK and, once it calls back, brings up the game's data
 * and social systems, then posts the event that shows the main menu. In that callback it
 * initializes player data and marks itself initialized. It then loads the level data pack,
 * initializes user progress, loads friend data for a logged-in player, starts analytics in release
 * builds, refreshes progression and loads level data. FacebookLogin checks real connectivity
 * first, then logs in and reloads friend data, analytics and rewards on success. It also handles
 * sessions and local notifications on pause and quit.
 */
using UnityEngine;
using System;

public class SocialInitialization : MonoBehaviour
{
    #region Implement Singleton

    private static SocialInitialization _instance;
    /// <summary>
    /// Looks for an existing instance in the scene before creating a new GameObject for one.
    /// </summary>
    public static SocialInitialization Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SocialInitialization)) as SocialInitialization;

                if (_instance == null)
                {
                    GameObject go = new GameObject("SocialInitialization");
                    _instance = go.AddComponent(typeof(SocialInitialization)) as SocialInitialization;
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Never creates an instance and returns false while none exists, so callers such as
    /// MoreMovesUtil skip player-data access until the SDK callback has run.
    /// </summary>
    public static bool HasInitialized
    {
        get
        {
            if (_instance != null)
            {
                return _instance.isInited;
            }

            return false;
        }
    }

    #endregion

    private float initTimeout = 20f;
    private float initTimer = 0f;
    private bool isForcedByTimeOut = false;
    private bool isTimerStart = false;
    private bool isInited = false;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// initTimer counts only between InitializePPLSDK and the SDK callback, which logs it as the
    /// time init took.
    /// </summary>
    void Update()
    {
        if (isTimerStart && !isInited)
            initTimer += Time.deltaTime;

        // Debug keys: F12 shows the data panel and F3 logs the current level.
        if (Input.GetKeyDown(KeyCode.F12))
        {
            ViewHandler.Instance.Show("DataCubesPanel");
        }

		if (Input.GetKeyDown(KeyCode.F3))
		{
			Debug.LogError("CurrentLevel:"+LevelProgressionManager.Instance.GetCurrentLevel());
		}
    }

    public void InitializePPLSDK()
    {
        isTimerStart = true;
        GoldStore.StoreAssets = StoreAssetsData.GetInstance();
        // The callback runs whatever success is, so initialization goes ahead even when success is
        // false.
        PPLSDK.Init("DragonCubes", "YOUR_APP_SECRET", DevelopmentFlags.GetVersionNumber(), success =>
        {            
            Debug.Log("DNCCheck-PPLSDK INIT Status:" + success + "| Time:" + initTimer);

            // Player data is initialized before isInited is set, so HasInitialized never reports
            // true before DNCPlayerDataHandler is ready.
            DNCPlayerDataHandler.Instance.Init();
            isInited = true;
            isTimerStart = false;
            Initialize();

			LevelProgressionUpdater.RefreshProgressionState();

            LevelDataHolder.Initialize(1, LevelDataHolder.MAX_LEVEL_NUM);

            EventBroadcaster.Instance.PostEvent(EventNames.ON_SHOW_MAIN_MENU);
        });       
    }
    
    void Initialize()
    {
		// The data pack is loaded first so that LevelDataManager has its data source before
		// UserProgressHandler reads its data.
		DataPackLoader.Instance.LoadData();
		
        UserProgressHandler.GetInstance().Initialize(LevelDataManager.adventureData,LevelDataManager.levelDataPack);

        // Friend and social caches are filled only for a logged-in player; FacebookLogin fills
        // them later on a successful login.
        if (PPLSDK.IsLoggedIn)
        {
            FriendProgressHandler.GetInstance().Initialize();           
            SocialDataHelper.Inst.Initialize();
        }

        if(AnalyticsManager.IsReleaseBuild)
        {
            AnalyticsManager.Instance.Initialize();
        }
    }

    public void FacebookLogin(Action<bool> onLoginCallback, PELRODORAnalytics.FbLoginScreen fromScreen)
    {
        LoadingOverlay.Show();

        // Any status other than Connected shows the connection-lost panel, hides the overlay and
        // reports failure without attempting a login.
        NetworkChecker.Instance.CheckConnectivity((InternetStatus status) =>
        {
            // not connected to internet
            if (status != InternetStatus.Connected)
            {
                ViewHandler.Instance.Show("ConnectionLostPanel");
                LoadingOverlay.Hide();
                onLoginCallback.Invoke(false);
            }
            // connected to internet
            else
            {

                PPLSDK.Login(success =>
                {
                    if (success)
                    {
                        LevelProgressionUpdater.RefreshProgressionState();

                        FriendProgressHandler.GetInstance().Initialize();
                        SocialDataHelper.Inst.Initialize();

                        // Called only after a successful login, so the stored count is a count of
                        // successful logins.
                        if (IsFirstFacebookLogin())
                        {
                            Debug.LogWarning("First FacebookLogin!");
                        }

                        if (AnalyticsManager.IsReleaseBuild)
                        {
                            AnalyticsManager.Instance.GetAnalytics().FacebookLogin(fromScreen);
                            AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().FacebookLogin();
                        }
                        
                        ActivityWatcher.ReportRecentlyLoggedIn();

                        ProfileDataSystem.Instance.RedeemReward("FB_Login_Reward");
                    }
                    else
                    {
                        if (AnalyticsManager.IsReleaseBuild)
                        {
                            AnalyticsManager.Instance.GetAnalytics().FacebookLoginFailed(fromScreen);
                        }                        
                    }

                    // The caller is notified for both outcomes before the overlay is hidden.
                    onLoginCallback.Invoke(success);
                    LoadingOverlay.Hide();                    
                });                
            }
        });      
    }

    bool IsFirstFacebookLogin()
    {
        int count = PersistentStorage.GetInt("FACEBOOK_LOGIN_COUNT");
        // Reads the count and then increments it, so the method returns true only on the call that
        // finds 0.
        PersistentStorage.SetInt("FACEBOOK_LOGIN_COUNT", count+1);

        if (count == 0)
        {
            return true;
        }

        return false;
    }

    void OnApplicationPause(bool pause)
	{

        // Both retention prefs are updated on every pause and every resume.
        LocalNotificationHandler.Instance.SetFirstHourRetentionPrefs(pause);
        LocalNotificationHandler.Instance.SetSearchMapPrefs(pause);

        if (pause)
        {
            AnalyticsCenter.getInstance().endSession();

            // Notifications are scheduled only when a GameObject named "UserItemHandler" exists.
            if(GameObject.Find("UserItemHandler"))
                LocalNotificationHandler.Instance.GetDNCNotification.StartNotification();
        }
		else
		{
            AnalyticsCenter.getInstance().startSession();
			EtceteraAndroid.checkForNotifications();

            // On resume, pending local notifications are cancelled after the analytics session
            // restarts.
            LocalNotificationHandler.Instance.CancelAllNotifications();

            AnalyticsManager.Instance.RetentionOpenApp();
        }
        
    }

    void OnApplicationQuit()
    {
        AnalyticsCenter.getInstance().endSession();

        if (GameObject.Find("UserItemHandler"))
            LocalNotificationHandler.Instance.GetDNCNotification.StartNotification();

    }

    void OnGUI()
    {
        // The device and advertising IDs are drawn only in debug builds.
        if (Debug.isDebugBuild)
        {
            GUI.Label(new Rect(10, Screen.height - 30, 300, 50), "Device ID: " + UniqueIdentifiers.Inst.GetDeviceID());
            GUI.Label(new Rect(10, Screen.height - 50, 500, 50), "Advertising ID: " + UniqueIdentifiers.Inst.GetAdvertisingID());
        }
    }
}
