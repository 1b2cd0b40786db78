using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Chartboost ads of the game. This build carries no Chartboost SDK, so Chartboost is off and no ad
/// ever shows; the end-of-level interstitial count is still kept: one interstitial every
/// LEVELS_PER_INTERSTITIAL ended levels, restarted when the player buys gold.
/// </summary>
public static class DNCChartboostController {
	private const string INTERSTITIAL_COUNT_KEY = "CB_INTERSTITIAL_END_LEVEL_COUNT";
	private const int LEVELS_PER_INTERSTITIAL = 3;

	public static bool IsChartBoostEnabled {
		get { return false; }
	}

	public static bool IsLevelEndConditionMet {
		get { return IsChartBoostEnabled && PlayerPrefs.GetInt(INTERSTITIAL_COUNT_KEY) >= LEVELS_PER_INTERSTITIAL; }
	}

	public static void InitInterstitialEndLevelPrefs() {
		PlayerPrefs.SetInt(INTERSTITIAL_COUNT_KEY, 0);
	}

	public static void IncrementInterstitialShowCount() {
		PlayerPrefs.SetInt(INTERSTITIAL_COUNT_KEY, PlayerPrefs.GetInt(INTERSTITIAL_COUNT_KEY) + 1);
	}

	public static void ShowInterstitial(CBLocation location) {
		ShowAd("interstitial", location);
		if (location == DNCCBLocation.EndOfLevel) {
			InitInterstitialEndLevelPrefs();
		}
	}

	public static void ShowMoreApps(CBLocation location) {
		ShowAd("more apps", location);
	}

	public static void ShowRewardedVideos(CBLocation location) {
		ShowAd("rewarded video", location);
	}

	private static void ShowAd(string kind, CBLocation location) {
		Debug.Log("Chartboost " + kind + " at " + location + ": " + (IsChartBoostEnabled ? "none cached" : "Chartboost is off"));
	}
}
