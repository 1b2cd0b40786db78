/*
 * Wraps FyberAdsManager's rewarded video for the game's screens. It checks availability and plays
 * a video with a completion callback. On a successful view it grants a heart, gold or a torch,
 * sending reward analytics only in release builds. Heart videos are also limited by a counter
 * persisted under "WatchAds" along with a timestamp. Awake restores the counter to adsViewCount
 * once 24 hours have passed since that timestamp, and each heart reward lowers it by one.
 */
using System;
using UnityEngine;

public class FyberAdsHelper : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this);
		UpdateHeartAdsLimit();
	}

	/// <summary>
	/// Number of heart-reward videos allowed per 24-hour window, written when no stored counter
	/// exists.
	/// </summary>
	static int adsViewCount = 5;

	public static bool isReady(string zone = null)
    {
        if (String.IsNullOrEmpty(zone))
        {
            zone = null;
        }

		return FyberAdsManager.Instance.IsRewardVideoAvailable;
    }

    public static bool ShowAd(string zone = null, bool pauseGameDuringAd = true, RewardVideoCompleteDelegate extraCallback = null)
    {
        if (String.IsNullOrEmpty(zone))
        {
            zone = null;
        }
		
        // When no video is ready, the player sees an error dialog, false is returned and the
        // reward callback never runs.
        if (!FyberAdsManager.Instance.IsRewardVideoAvailable)
        {
			Debug.LogWarning(String.Format("Unable to show ad. The ad placement zone ({0}) is not ready.", (zone == null ? "default" : zone)));
			DisplayErrorDialog();
			return false;
        }

		FyberAdsManager.Instance.PlayRewardVideo(zone, extraCallback);

		if(AnalyticsManager.IsReleaseBuild) {
			// Fetches the AppsFlyer tracker by type from AdsEventCenter, which holds it once
			// AnalyticsManager.InitializeMultiPlatformAnalytics has run.
			AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().TrackUnityAdsRewardedVideoDidDisplay(zone);
		}
				
		return true;		
    }
	
	public static bool IsUnityAdsEnabled
	{
		get
		{
			// Disabled when no manager instance exists or when its GameObject is inactive.
			if(FyberAdsManager.Instance == null) {
				return false;
			}	

			return FyberAdsManager.Instance.gameObject.activeSelf;
		}
	}

	private static void DisplayErrorDialog()
	{
		GenericDialog dialog = DialogBuilder.CreateDialog("VIDEO_AD_REWARD_ERROR_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
		dialog.SetNeutralAction();
	}

	#region APP_SCREEN_ADS_EVENTS

	#region HeartStorePanel
	public static void ShowAdsWithHeartReward(string zone = null, bool pauseGameDuringAd = true)
	{
		// Returns silently when ads are disabled, without the error dialog that ShowAd shows for
		// an unavailable video.
		if(!IsUnityAdsEnabled) {
			return;
		}
		
		ShowAd(zone, pauseGameDuringAd, GiveHeartReward);
	}
	#endregion //HeartStorePanel

	#region LevelSelectHUD - Free Gold
	public static void ShowAdsWithGoldReward(string zone = null, bool pauseGameDuringAd = true)
	{
		if(!IsUnityAdsEnabled) {
			return;
		}
		
		ShowAd(zone, pauseGameDuringAd, GiveGoldReward);
	}
	#endregion //LevelSelectHUD - Free Gold
	
	#region Chapter2To5ScreensForSearchingTorches
	
	public static void ShowAdsWithGateKeyReward(string zone = null, bool pauseGameDuringAd = true)
	{
		if(!IsUnityAdsEnabled) {
			return;
		}
		
		ShowAd(zone, pauseGameDuringAd, GiveGateKeyReward);
	}
	
	#endregion //Chapter2To5ScreensForSearchingTorches
	#endregion //APP_SCREEN_ADS_EVENTS

	#region AdsCompleteReward
	private static void GiveHeartReward(bool result)
	{
		// Nothing happens for a false result.
		if(result) {
			// Closes the heart store and out-of-hearts panels if either is showing, then adds one
			// heart and uses up one heart video from the allowance.
			HeartStoreScreen shopView = (HeartStoreScreen)ViewHandler.Instance.FindActiveView("HeartStorePanel");
			if(shopView != null) {
				shopView.Hide();
			}
			
			OutOfHeartsScreen outOfHeartsView = (OutOfHeartsScreen)ViewHandler.Instance.FindActiveView("OutofHeartsPanel");
			if(outOfHeartsView != null) {
				outOfHeartsView.Hide();
			}
			
			ProfileDataSystem.Instance.AddHeart(1);
			DeductHeartAdsLimit();

			if(AnalyticsManager.IsReleaseBuild) {
				AnalyticsManager.Instance.GetAnalytics().VideoRewardReceived(PELRODORAnalytics.VideoRewardTypes.FreeHeart);
				AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().TrackUnityAdsRewardedVideoDidFinished("outOfHearts");
			}
			
		}
	}
	
	private static void GiveGoldReward(bool result)
	{
		if(result) {


			LevelSelectHudScreen levelSelectHudScreen = (LevelSelectHudScreen)ViewHandler.Instance.FindActiveView("LevelSelectHUDPanel");
			if(levelSelectHudScreen != null) {
				levelSelectHudScreen.OnVideoAdsWatchComplete();
			}

			if(AnalyticsManager.IsReleaseBuild) {
				AnalyticsManager.Instance.GetAnalytics().VideoRewardReceived(PELRODORAnalytics.VideoRewardTypes.FreeGold);				
				AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().TrackUnityAdsRewardedVideoDidFinished("freeGoldPerDay");
			}
		}
	}
	
	private static void GiveGateKeyReward(bool result)
	{
		if(result) {
			// Add a gate key
			ChapterGateScreen.AddCurrentTorchCount(1);
			// Posted after the torch count changes, so listeners read the new value.
			EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TORCH_UPDATED);

			if(AnalyticsManager.IsReleaseBuild) {
				AnalyticsManager.Instance.GetAnalytics().VideoRewardReceived(PELRODORAnalytics.VideoRewardTypes.DeductTorchSearchTime);
				AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().TrackUnityAdsRewardedVideoDidFinished("searchTorch");
			}
		}
	}
	#endregion //AdsCompleteReward

	#region HeartamountAdsEvent
	private static void UpdateHeartAdsLimit()
	{
		if(!PersistentStorage.Exists("WatchAds")){
			// First run: starts a full allowance and records the current UTC time as the window
			// start.
			PersistentStorage.SetInt("WatchAds",adsViewCount);
			PersistentStorage.SetString("WatchAdsTimeStamp", System.DateTime.UtcNow.ToString());

		} else {

			int interval = 24;
			double hourLeft = 0;				
			System.DateTime savedTime = System.DateTime.Parse(PersistentStorage.GetString("WatchAdsTimeStamp"));			
			double hourPassed = (System.DateTime.UtcNow - savedTime).TotalHours;			
			double remainingHour = interval-hourPassed;
			
			// Example: a timestamp 30 hours old leaves -6 remaining hours, so both keys are
			// deleted and the recursive call takes the missing-key branch to write a fresh count
			// and time. At 10 hours old, 14 hours remain and nothing changes. Only Awake calls
			// this, so a window that expires mid-session is not reset until the next Awake.
			if(remainingHour <= hourLeft) {

				PersistentStorage.DeleteKey("WatchAds");
				PersistentStorage.DeleteKey("WatchAdsTimeStamp");
				UpdateHeartAdsLimit();
			}
		}
	}
	
	public static void DeductHeartAdsLimit()
	{
		int count = PersistentStorage.GetInt("WatchAds");

		// The counter stops at 0 and never goes negative.
		if(count > 0) {
			count--;
			PersistentStorage.SetInt("WatchAds", count);
		}
	}
	
	public static int GetHeartAdsCountLimit {
		get {
			return PersistentStorage.GetInt("WatchAds");
		}
	}
	
	public static bool IsHeartAdsAvailable {
		get {
			 bool isReady = FyberAdsManager.Instance.IsRewardVideoAvailable;
			// Heart videos need ads enabled, a ready video and at least one remaining view in the
			// allowance.
			if(IsUnityAdsEnabled && isReady && GetHeartAdsCountLimit > 0){
				return true;
			}
			return false;
		}
	}
	
	public static bool IsFreeGoldAvailable {
		get {
			bool isReady = FyberAdsManager.Instance.IsRewardVideoAvailable;
			// Free gold has no view counter, only the enabled and ready checks.
			if(IsUnityAdsEnabled && isReady){
				return true;
			}
			return false;
		}
	}
	#endregion //HeartamountAdsEvent
}
