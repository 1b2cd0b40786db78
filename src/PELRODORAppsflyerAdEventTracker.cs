/*
 * Sends custom ad and tutorial events to AppsFlyer on top of the base ad event tracker, which
 * receives the dev key, product dictionaries and app id unchanged. Each tracking method builds an
 * event name by joining a fixed prefix with the ad location, and for cross-promotion also the game
 * name. It then calls AppsFlyer.trackEvent with an empty value string and writes a matching debug
 * log. Every tracking method does nothing unless the release flag captured at construction is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PELRODORAppsflyerAdEventTracker : AppsFlyerAdsEventTracker
{
    /// <summary>
    /// Copied once from AnalyticsManager.IsReleaseBuild when the instance is constructed; a later
    /// change to that property does not reach this object.
    /// </summary>
    private bool isReleaseBuild = AnalyticsManager.IsReleaseBuild;

    /// <summary>
    /// appId defaults to null and, like the other arguments, is passed straight to the base
    /// constructor.
    /// </summary>
    public PELRODORAppsflyerAdEventTracker(string devKey, Dictionary<string, string> productIdNameDict, Dictionary<string, float> productIdDefaultPriceDict, string appId = null)
        : base(devKey, productIdNameDict, productIdDefaultPriceDict, appId)
    {
        Debug.Log("Derived contructor PELRODORAppsflyerAdEventTracker");
    }

    // PELRODOR CUSTOM EVENT
    public void CompletedTutorial(int level)
    {
        if (isReleaseBuild)
        {
            // For example, level 2 produces the event name FinishTutorial_2.
            string eventName = "FinishTutorial_" + level.ToString();
            // No event values are attached; every event in this class sends an empty string as its
            // values.
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-FinishTutorial:" + level.ToString());
        }
    }

    #region CB
    public void TrackCBInterstitialAdDisplayed(string location)
    {
        if (isReleaseBuild)
        {
            // The location is appended as given, so MainMenu gives
            // CB_Interstitial_Ad_Displayed_MainMenu, and a null location leaves the name ending in
            // the underscore.
            string eventName = "CB_Interstitial_Ad_Displayed_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_Interstitial_Ad_Displayed:" + location);
        }
    }

    public void TrackCBInterstitialAdClicked(string location)
    {
        if (isReleaseBuild)
        {
            string eventName = "CB_Interstitial_Ad_Clicked_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_Interstitial_Ad_Clicked:" + location);
        }
    }

    public void TrackCBMoreAppsDisplayed(string location)
    {
        if (isReleaseBuild)
        {
            // The more-apps events use the same pattern, with the action word after MoreApps and
            // the location last.
            string eventName = "CB_MoreApps_Displayed_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_MoreApps_Displayed:" + location);
        }
    }

    public void TrackCBMoreAppsClicked(string location)
    {
        if (isReleaseBuild)
        {
            string eventName = "CB_MoreApps_Clicked_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_MoreApps_Clicked:" + location);
        }
    }

    public void TrackCBRewardedVideoDisplayed(string location)
    {
        if (isReleaseBuild)
        {
            // Rewarded video display and click events follow the same naming, so each location
            // gets its own event name.
            string eventName = "CB_RewardedVideo_Displayed_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_RewardedVideo_Displayed:" + location);
        }
    }

    public void TrackCBRewardedVideoClicked(string location)
    {
        if (isReleaseBuild)
        {
            string eventName = "CB_RewardedVideo_Clicked_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CB_RewardedVideo_Clicked:" + location);
        }
    }
    #endregion

    #region UNITY_ADS
    public void TrackUnityAdsRewardedVideoDidDisplay(string location)
    {
        if (isReleaseBuild)
        {
            // The rewarded video events for Unity Ads use a UnityAds prefix and the same location
            // suffix as the CB ones.
            string eventName = "UnityAds_RewardedVideo_Displayed_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-UnityAds_RewardedVideo_Displayed:" + location);
        }
    }

    public void TrackUnityAdsRewardedVideoDidFinished(string location)
    {
        if (isReleaseBuild)
        {
            // The finish event uses the word Finished, while the method name says DidFinished.
            string eventName = "UnityAds_RewardedVideo_Finished_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-UnityAds_RewardedVideo_Finished:" + location);
        }
    }
    #endregion

    #region CROSS_PROMOTED
    public void TrackCrossPromoteDidDisplay(string location, string gameName)
    {
        if (isReleaseBuild)
        {
            // The game name goes between the prefix and the action, so game X at location Y gives
            // CrossPromote_X_Displayed_Y.
            string eventName = "CrossPromote_" + gameName + "_Displayed_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            // The debug line puts a colon before the location where the event name uses an
            // underscore.
            Debug.Log("PELRODORCheck-CrossPromote_" + gameName + "_Displayed:" + location);
        }
    }

    public void TrackCrossPromoteDidClick(string location, string gameName)
    {
        if (isReleaseBuild)
        {
            // The click event builds its name in the same order, with Clicked in place of
            // Displayed.
            string eventName = "CrossPromote_" + gameName + "_Clicked_" + location;
            string eventValues = string.Empty;

            AppsFlyer.trackEvent(eventName, eventValues);
            Debug.Log("PELRODORCheck-CrossPromote_" + gameName + "_Clicked:" + location);
        }
    }
    #endregion
}
