/*
 * Turns game actions into named analytics events and sends them through the shared analytics
 * center. Each event starts from the default parameters and adds its own values. Some events fire
 * once per install: PersistentStorage.SetStringIfNotExist is used as a once-only gate, and the
 * event is logged only when that call returns true. The event funnel section covers the first
 * levels. Every funnel method except PELRODORFirstMapIntro logs only in release builds while the
 * last unlocked level is 6 or lower. Each funnel step maps a level number to a fixed event prefix,
 * and the tutorial and complete steps read the level saved by the ready step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PELRODORAnalytics : Analytics
{
    #region ENUM
    /// <summary>
    /// Item names sent as text in the ItemId parameter of the promo purchase event.
    /// </summary>
    public enum ItemId
    {
        RefillHeart,
        MoreMove,
        MaxHeart,
        FastHeartCooldown,
        LongerConnectRange,
        WhirlwindPreLevelBooster,
        LimestonePreLevelBooster,
        MagicDustPreLevelBooster,
        RemoveObstacleBooster,
        WhirlwindBooster,
        LimestoneBooster,
        MagicDustBooster,
        TorchKey,
        FirstTimeBuyerOffer,
        MaxHeartBundle,
        LongRunBundle,
        StarterPackageBundle,
    }

    /// <summary>
    /// Screen from which a Facebook login was tried; its name is sent in the FromScreen parameter
    /// of the login events.
    /// </summary>
    public enum FbLoginScreen
    {
        AskFriendsScreen,
        FbConnectScreen,
        HeartStoreScreen,
        OutOfHeartScreen,
        MailScreen,
        SettingScreen,
        ShareBossCompleteScreen,
        LevelBriefingScreen,
        LevelSummaryScreen,
        MainMenuScreen
    }

    /// <summary>
    /// Sent by name as the UnlockMethod parameter of the gate unlock event.
    /// </summary>
    public enum GateUnlockMethod
    {
        SearchTorch,
        TorchRequest,
        PurchasedTorch
    }

    /// <summary>
    /// Sent by name as the RewardType parameter when a video reward is received.
    /// </summary>
    public enum VideoRewardTypes
    {
        FreeGold,
        FreeHeart,
        DeductTorchSearchTime
    }

    /// <summary>
    /// Sent by name as the Result parameter of quest progress events.
    /// </summary>
    public enum QuestResult
    {
        Completed,
        Skipped
    }

    public enum QuestScreen
    {
        QuestMainScreen,
        QuestDetailScreen
    }

    /// <summary>
    /// Sent by name as the TriggerType parameter of the free booster event.
    /// </summary>
    public enum FreeBoosterUsedType
    {
        OutOfMovesTriggered,
        UserTriggered,
        TutorialTriggered,
    }
    #endregion

    #region SCREENS_AND_POPUPS
    /// <summary>
    /// Only the gold shop and perma shop screens produce an event, and only the gold shop event
    /// records the screen it was opened from; any other screen type logs nothing.
    /// </summary>
    public void ViewPlace(ScreenType viewedPlace, ScreenType fromScreen)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        if (viewedPlace == ScreenType.GoldShopScreen)
        {
            parameters.Add("FromScreen", fromScreen.ToString());
            AnalyticsCenter.getInstance().logEventWithParameters("202_ViewGoldShop", parameters);
        }
        else if (viewedPlace == ScreenType.PermaShopScreen)
        {
            AnalyticsCenter.getInstance().logEventWithParameters("201_ViewPermaShop", parameters);
        }
    }

    public void VisitPauseScreenAd()
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        AnalyticsCenter.getInstance().logEventWithParameters("404_VisitPauseScreenAd", getDefaultParameters());
    }
    #endregion

    #region LEVEL_MODE
    public void LevelObjectiveCount(int levelNumber, int objectiveCount)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        // Level numbers go through padZeroes here, while the events in the OTHERS section send
        // levels with plain ToString.
        parameters.Add("LevelNumber", padZeroes(levelNumber));
        parameters.Add("ObjectiveCount", objectiveCount.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("311_NumberOfObjectives", parameters);
    }

    public void LevelObjectiveCollected(int levelNumber, int objectiveCollected)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", padZeroes(levelNumber));
        parameters.Add("ObjectiveCollected", objectiveCollected.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("312_NumberOfObjectivesCollected", parameters);
    }

    /// <summary>
    /// Reports on the level held in _lastLevelStarted rather than a level argument, and reuses one
    /// parameter dictionary for several events, so each later event carries the keys added before
    /// it.
    /// </summary>
    public void LevelSuccess(int score, int movesUsed, string moveConstraint, int starAchieved, int playCount = 0)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", padZeroes(_lastLevelStarted));
        parameters.Add("Result", "Success");
        AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", parameters);

        // Result is removed before the success details are added, so only the LevelPlayed event
        // carries it.
        parameters.Remove("Result");
        parameters.Add("LevelType", _lastLevelType);
        parameters.Add("Score", score.ToString());
        parameters.Add("MovesUsed", movesUsed.ToString());
        parameters.Add("MoveConstraint", moveConstraint);
        parameters.Add("StarAchieved", starAchieved.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("101_LevelSuccess", parameters);
        // The first-success event fires only when this level's marker key is created, and it alone
        // adds PlayCount before sending.
        if (PersistentStorage.SetStringIfNotExist("LevelSuccessFirst_" + padZeroes(_lastLevelStarted), string.Empty))
        {
            parameters.Add("PlayCount", playCount.ToString());
            AnalyticsCenter.getInstance().logEventWithParameters("105_LevelSuccessFirst", parameters);
        }
        // The per-level event is sent with the same dictionary, so after a first success it also
        // includes PlayCount; its name embeds the padded level number.
        AnalyticsCenter.getInstance().logEventWithParameters("903_LevelSuccess_" + padZeroes(_lastLevelStarted), parameters, false, true);
    }

    public void LevelFailed(int score, float percentComplete, int towerAreaId = 0)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", padZeroes(_lastLevelStarted));
        parameters.Add("Result", "Failure");
        AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", parameters);

        parameters.Remove("Result");
        parameters.Add("LevelType", _lastLevelType);
        parameters.Add("Score", score.ToString());
        // percentComplete is a fraction scaled to percent before sending; for example, 0.5 is sent
        // as 50.
        parameters.Add("PercentComplete", (percentComplete * 100f).ToString());
        // Callers that leave out the tower area send 0.
        parameters.Add("TowerAreaID", towerAreaId.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("102_LevelFailed", parameters);
        AnalyticsCenter.getInstance().logEventWithParameters("904_LevelFailed_" + padZeroes(_lastLevelStarted), parameters, false, true);
    }
    #endregion

    #region FB_LOGIN
    public void FacebookLoginFailed(FbLoginScreen fromScreen)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("FromScreen", fromScreen.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("314_FBLoginFailed", parameters);
    }

    public void FacebookLogin(FbLoginScreen fromScreen)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("FromScreen", fromScreen.ToString());

        // The first-login event is sent once: the FBFirstTimeEver key is written with it.
        if (PersistentStorage.SetStringIfNotExist("FBFirstTimeEver", string.Empty))
        {
            AnalyticsCenter.getInstance().logEventWithParameters("307_FBLoginFirst", parameters, true);
        }
        // The regular login event is sent on every call, so a first login logs both the first-time
        // event and this one.
        AnalyticsCenter.getInstance().logEventWithParameters("308_FBLogin", parameters);
    }

    public void FacebookLoginButtonClicked(FbLoginScreen fromScreen)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("FromScreen", fromScreen.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("3XX_FBLoginButtonClicked", parameters);
    }

    public void SendPassport()
    {
        AnalyticsCenter.getInstance().logEventWithParameters("315_SendPassport", getDefaultParameters());
    }
    #endregion FB_LOGIN

    #region OTHERS
    public void FirstHeartLoss()
    {
        // The FIRST_HEART_LOSS key is the once-only marker, so only the first heart loss is
        // logged.
        if (PersistentStorage.SetStringIfNotExist("FIRST_HEART_LOSS", string.Empty))
        {
            AnalyticsCenter.getInstance().logEventWithParameters("405_FirstHeartLoss", getDefaultParameters());
        }
    }

    public void ViewHowToPlay()
    {
        AnalyticsCenter.getInstance().logEventWithParameters("406_ViewHowToPlay", getDefaultParameters());
    }

    public void ViewTreasureChest()
    {
        AnalyticsCenter.getInstance().logEventWithParameters("408_TreasureCollect", getDefaultParameters());
    }

    public void OpenGameFeedback()
    {
        AnalyticsCenter.getInstance().logEventWithParameters("409_Feedback", getDefaultParameters());
    }

    public void ChapterGateUnlock(GateUnlockMethod unlockMethod)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("UnlockMethod", unlockMethod.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("410_GateUnlocked", parameters);
    }

    public void BuyPromoPackage(ItemId itemId, bool isInitiallyBought)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("ItemId", itemId.ToString());
        parameters.Add("IsInitiallyBought", isInitiallyBought.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("411_BuyPromoPackage", parameters);
    }

    public void UsedFreeBooster(int level, int count, FreeBoosterUsedType triggerType)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        // Levels in this section are sent without padding, so their format differs from the
        // LevelNumber values in the level mode events.
        parameters.Add("LevelNumber", level.ToString());
        parameters.Add("Count", count.ToString());
        parameters.Add("TriggerType", triggerType.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("412_FreeBooster", parameters);
    }

    public void ShufflePerLevel(int level, int shuffleCount)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", level.ToString());
        parameters.Add("ShuffleCount", shuffleCount.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("413_Shuffle", parameters);
    }

    public void VideoRewardReceived(VideoRewardTypes rewardType)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("RewardType", rewardType.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("414_VideoRewards", parameters);
    }

    public void RateUs(int level, bool isRated)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", level.ToString());
        parameters.Add("IsRated", isRated.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("415_RateUs", parameters);
    }

    public void PreLevelBoosterActivation(int level, string itemId)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", level.ToString());
        parameters.Add("ItemId", itemId);
        AnalyticsCenter.getInstance().logEventWithParameters("416_PreLevelBoosterActivation", parameters);
    }

    public void SendGameFeedback(string feedback)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        // The feedback text is sent as given in a single Feedback parameter.
        parameters.Add("Feedback", feedback);
        AnalyticsCenter.getInstance().logEventWithParameters("417_FunFactorFeedback", parameters);
    }

    public void ShakeUsed(int timesUsed)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("TimesUsed", timesUsed.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("418_ShakeUsed", parameters);
    }

    public void FilledShakeMeter(int levelNumber, int timesFilled)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", levelNumber.ToString());
        parameters.Add("TimesFilled", timesFilled.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("419_ShakeButtonFilled", parameters);
    }

    public void InGameTutorial(int levelNumber, bool isSkipped)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", levelNumber.ToString());
        parameters.Add("Skipped", isSkipped.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("420_Tutorial", parameters);
    }

    /// <summary>
    /// Quest progress carries level, quest id, result and chapter together in one event.
    /// </summary>
    public void ReportQuestProgress(int levelNumber, string questId, QuestResult result, int chapterNumber)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("LevelNumber", levelNumber.ToString());
        parameters.Add("QuestId", questId);
        parameters.Add("Result", result.ToString());
        parameters.Add("ChapterNumber", chapterNumber.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("421_QuestProgress", parameters);
    }

    public void ViewQuest(QuestScreen screen)
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        parameters.Add("Screen", screen.ToString());
        AnalyticsCenter.getInstance().logEventWithParameters("422_ViewQuests", parameters);
    }

    public void WatchTorchAds()
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        AnalyticsCenter.getInstance().logEventWithParameters("423_WatchTorchAds", parameters);
    }

    public void RequestForTorch()
    {
        Dictionary<string, string> parameters = getDefaultParameters();
        AnalyticsCenter.getInstance().logEventWithParameters("424_RequestForTorch", parameters);
    }
    #endregion

    #region EVENT_FUNNEL
    /// <summary>
    /// Level last passed to PELRODORLevelReady; the Tutorial and Complete events read it instead of
    /// taking a level argument.
    /// </summary>
    private int eventFunnelCurrLevel;

    /// <summary>
    /// Funnel events need a release build and a last unlocked level of 6 or lower; for example,
    /// with last unlocked level 7 every gated funnel method returns without logging.
    /// </summary>
    private bool IsTrackFunnelEvents
    {
        get
        {
            return AnalyticsManager.IsReleaseBuild && LevelProgressionManager.Instance.GetLastUnlockedLevel() <= 6;
        }
    }

    public void PELRODORInitialize()
    {
        if (!IsTrackFunnelEvents)
            return;

        AnalyticsCenter.getInstance().logEventWithParameters("500_StartPELRODOR", getDefaultParameters());
        Debug.Log("Event Funnel - Initialized");
    }

    public void PELRODORSplashScreen()
    {
        if (!IsTrackFunnelEvents)
            return;

        AnalyticsCenter.getInstance().logEventWithParameters("501_Splash", getDefaultParameters());        
    }

    /// <summary>
    /// This method has no IsTrackFunnelEvents check, so its first call logs in any build and at any
    /// progress, guarded only by its storage key.
    /// </summary>
    public void PELRODORFirstMapIntro()
    {
        if (PersistentStorage.SetStringIfNotExist("EVENT_FUNNEL_FIRST_MAP_INTRO", string.Empty))
        {
            AnalyticsCenter.getInstance().logEventWithParameters("509_MapIntro", getDefaultParameters());
            Debug.Log("Event Funnel - MapIntro");
        }        
    }

    public void PELRODORMapIntroToCutScene()
    {
        if (!IsTrackFunnelEvents)
            return;

        // Even while tracking is on, the cutscene event is sent only once, on the call that first
        // creates its storage key.
        if (PersistentStorage.SetStringIfNotExist("EVENT_FUNNEL_FIRST_INTRO_CUTSCENE", string.Empty))
        {
            AnalyticsCenter.getInstance().logEventWithParameters("510_IntroMapCutscene", getDefaultParameters());
            Debug.Log("Event Funnel - CutScene");
        }        
    }

    public void DNCFBConnectPitchClose()
    {
        if (!IsTrackFunnelEvents)
            return;

        // The pitch-close event is likewise sent once, gated by its own storage key.
        if (PersistentStorage.SetStringIfNotExist("EVENT_FUNNEL_FB_CONNECT_PITCH_CLOSE", string.Empty))
        {
            AnalyticsCenter.getInstance().logEventWithParameters("521_FBConnectPitchClose", getDefaultParameters());
            Debug.Log("Event Funnel - FBPitchClosed");
        }
    }

    public void PELRODORLevelEnter(int levelNumber)
    {
        if (!IsTrackFunnelEvents)
            return;

        string order = string.Empty;

        // Only levels 3 to 6 have an enter event, and any other level returns without logging; for
        // example, level 4 sends 516_Level4Enter.
        switch (levelNumber)
        {
            case 3:
                order = "511";
                break;
            case 4:
                order = "516";
                break;
            case 5:
                order = "522";
                break;
            case 6:
                order = "526";
                break;
            default:
                return;
        }

        AnalyticsCenter.getInstance().logEventWithParameters(order + "_Level" + levelNumber + "Enter", getDefaultParameters());
        Debug.Log("Event Funnel - Enter:" + levelNumber);
    }

    public void PELRODORLevelReady(int levelNumber)
    {
        if (!IsTrackFunnelEvents)
            return;

        // The level is stored before the switch, so a level with no ready event, such as 7, still
        // becomes the level read by the tutorial and complete steps, which then send nothing for
        // it.
        eventFunnelCurrLevel = levelNumber;

        string order = string.Empty;

        switch (levelNumber)
        {
            case 1:
                order = "502";
                break;
            case 2:
                order = "505";
                break;
            case 3:
                order = "512";
                break;
            case 4:
                order = "517";
                break;
            case 5:
                order = "523";
                break;
            case 6:
                order = "527";
                break;
            default:
                return;
        }

        AnalyticsCenter.getInstance().logEventWithParameters(order + "_Level" + levelNumber + "Ready", getDefaultParameters());
        Debug.Log("Event Funnel - Ready:" + levelNumber);
    }

    public void PELRODORLevelTutorial()
    {
        if (!IsTrackFunnelEvents)
            return;

        string order = string.Empty;

        // Only levels 1 to 4 have a tutorial event; for example, after PELRODORLevelReady(2) this
        // sends 506_Level2Tutorial.
        switch (eventFunnelCurrLevel)
        {
            case 1:
                order = "503";
                break;
            case 2:
                order = "506";
                break;
            case 3:
                order = "513";
                break;
            case 4:
                order = "518";
                break;
            default:
                return;
        }
        AnalyticsCenter.getInstance().logEventWithParameters(order + "_Level" + eventFunnelCurrLevel + "Tutorial", getDefaultParameters());
        Debug.Log("Event Funnel - TutorialEnd:" + eventFunnelCurrLevel);
    }

    public void PELRODORLevelComplete()
    {
        if (!IsTrackFunnelEvents)
            return;

        string order = string.Empty;

        // Levels 1 to 6 have a complete event; the level comes from the last ready call, not from
        // an argument.
        switch (eventFunnelCurrLevel)
        {
            case 1:
                order = "504";
                break;
            case 2:
                order = "508";
                break;
            case 3:
                order = "514";
                break;
            case 4:
                order = "519";
                break;
            case 5:
                order = "524";
                break;
            case 6:
                order = "528";
                break;
            default:
                return;
        }
        AnalyticsCenter.getInstance().logEventWithParameters(order + "_Level" + eventFunnelCurrLevel + "Complete", getDefaultParameters());
        Debug.Log("Event Funnel - Completed:" + eventFunnelCurrLevel);
    }

    public void PELRODORMapToLevel(int levelNumber)
    {
        if (!IsTrackFunnelEvents)
            return;

        string order = string.Empty;

        // Only levels 4 to 6 have a map-to-level event.
        switch(levelNumber)
        {
            case 4:
                order = "515";
                break;
            case 5:
                order = "520";
                break;
            case 6:
                order = "525";
                break;
            default:
                return;
        }

        // Unlike the other level steps, this name has no _Level part; for example, level 5 gives
        // 520_MapToLevel5.
        AnalyticsCenter.getInstance().logEventWithParameters(order + "_MapToLevel" + levelNumber, getDefaultParameters());
        Debug.Log("Event Funnel - MapToLevel:" + levelNumber);
    }
    #endregion
}
