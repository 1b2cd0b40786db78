/*
 * Rate prompt that keeps two PlayerPrefs values: a has-rated flag and the next level at which the
 * prompt may appear, stepped through rateUsPopupLevel each time the screen hides. Every hide also
 * opens the level briefing for the current level, and the static helpers let other code read both
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class RateUsScreen : View
{
    private const string ANDROID_URL_KEY = "market://details?id=YOUR_PACKAGE_ID";
    private const string APPLE_URL_KEY = "https://itunes.apple.com/th/app/dragon-cubes/idYOUR_APP_ID?mt=8";
    private const string PREFS_HAS_RATED = "PREFS_HAS_RATED";
    private const string PREFS_RATE_APPEARING_LEVEL = "PREFS_RATE_APPEARING_LEVEL";
    private const int DEFAULT_RATE_APPEARING_LEVEL = 14;

    private const int RATING_LEVEL_INCREMENT = 20;

    private List<int> rateUsPopupLevel = new List<int>()
    {
        14,
        25,
        42,
        58,
        66,
        78,
        91,
        100,
        999
    };

    public void OnCloseClick()
    {
        Hide();
    }

    public void OnMaybeLaterClick()
    {
        // The last list entry, 999, marks the final prompt; only when the current level equals it
        // does Maybe Later open a feedback email.
        int endLevel = rateUsPopupLevel[rateUsPopupLevel.Count - 1];

        if (LevelProgressionManager.Instance.GetCurrentLevel() == endLevel)
        {
            PPLSDK.SendFeedbackViaEmail("support+DC@studio.example", "Feedback");
        }

        ReportAnalytics(false);
        Hide();
    }

    public void OnRateClick()
    {
        // The rated flag is saved before the store page opens, so HasPlayerRated returns true from
        // then on.
        PlayerPrefs.SetInt(PREFS_HAS_RATED, 1);
        Application.OpenURL(ANDROID_URL_KEY);

        ReportAnalytics(true);
        Hide();
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        SoundManager.Instance.PlaySFX("popup_in");
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out");
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();

        ViewHandler.Instance.Show("LevelBriefingScreenPanel");
        LevelObjectiveScreen levelObjectiveScreen = (LevelObjectiveScreen)ViewHandler.Instance.GetActiveView();
        levelObjectiveScreen.SetLevelToPlay(LevelProgressionManager.Instance.GetCurrentLevel());

        // Steps the threshold to the next list entry: a stored 14 gives index 0 and saves 25; a
        // stored 999 is the last entry, so nothing changes; a value not in the list gives index -1
        // and saves 14.
        int minimumRatedLevel = PlayerPrefs.GetInt(PREFS_RATE_APPEARING_LEVEL, DEFAULT_RATE_APPEARING_LEVEL);
        int existingLevelIndex = rateUsPopupLevel.IndexOf(minimumRatedLevel);
        int nextIndex = existingLevelIndex + 1;

        if (nextIndex < rateUsPopupLevel.Count)
        {
            minimumRatedLevel = rateUsPopupLevel[nextIndex];
            PlayerPrefs.SetInt(PREFS_RATE_APPEARING_LEVEL, minimumRatedLevel);
        }
    }




    #region Utilities

    public static bool HasPlayerRated()
    {
        // Any stored value other than 0 counts as rated.
        if (PlayerPrefs.GetInt(PREFS_HAS_RATED, 0) == 0)
        {
            return false;
        }

        return true;
    }

    public static int GetMinimumRateLevel()
    {
        return PlayerPrefs.GetInt(PREFS_RATE_APPEARING_LEVEL, DEFAULT_RATE_APPEARING_LEVEL);
    }

    #endregion

    #region Analytics

    private void ReportAnalytics(bool isRated)
    {
        if (AnalyticsManager.IsReleaseBuild)
        {
            int currentLevelNumber = LevelProgressionManager.Instance.GetCurrentLevel();
            AnalyticsManager.Instance.GetAnalytics().RateUs(currentLevelNumber, isRated);
        }
    }

    #endregion
}
