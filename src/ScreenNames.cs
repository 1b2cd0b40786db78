/// <summary>
/// Holds a fixed set of screen and panel name strings as public constants, so callers share one
/// spelling for each instead of repeating literals. Every value here is distinct and most end in
/// "Panel". Because these are const fields, C# copies each value into any assembly that compiles
/// against it, so changing a value only takes effect in code that is rebuilt. Matching is by exact
/// string, so a value's case and spelling must be kept as is.
/// </summary>
public class ScreenNames {
    public const string SELECTION_UI_PANEL_STRING = "SelectionUIPanel";
    public const string MAIN_MENU_PANEL_STRING = "MainMenuPanel";
    public const string RESULTS_UI_PANEL_STRING = "ResultsUIPanel";
    public const string PAUSE_UI_PANEL_STRING = "PausePanel";
    public const string SETTINGS_PANEL_STRING = "SettingsPanel";
    public const string GAME_HUD_PANEL_STRING = "GameHUDPanel";
    /// <summary>
    /// The value "ProfileDataPanel" does not echo the constant's name, so search by the string
    /// value, not the identifier, when tracing where this panel is matched.
    /// </summary>
    public const string DEBUG_PROFILE_METRIC_PANEL_STRING = "ProfileDataPanel";
    public const string CHEATS_PANEL_STRING = "CheatsPanel";

    /// <summary>
    /// This name lacks the _STRING suffix the other constants carry, but it is a string constant
    /// like them; renaming it would break every reference to the identifier.
    /// </summary>
    public const string CPU_PROFILE_PANEL = "CpuProfilePanel";
    public const string DRAG_DROP_PANEL_STRING = "DragAndDropNotifPanel";
    /// <summary>
    /// Unlike most values, "LevelWorldMap" has no "Panel" ending, so code that builds or parses
    /// names by that suffix would not fit this one.
    /// </summary>
    public const string LEVEL_WORLD_MAP_STRING= "LevelWorldMap";
    /// <summary>
    /// The value says briefing screen while the identifier says objective; both must be kept as
    /// they stand, since the value is what is matched.
    /// </summary>
    public const string LEVEL_OBJECTIVE_PANEL_STRING = "LevelBriefingScreenPanel";
    public const string LEVEL_SELECT_HUD_PANEL_STRING = "LevelSelectHUDPanel";
    public const string GOLD_STORE_PANEL_STRING = "GetMoreGoldPanel";
    /// <summary>
    /// The value spells "Outof" with a lowercase "of", unlike "OutOfMovesPanel" below; an ordinal
    /// comparison would treat a differently cased spelling as a different name.
    /// </summary>
    public const string OUT_OF_HEARTS_PANEL_STRING = "OutofHeartsPanel";
    public const string MAIL_PANEL_STRING = "MailPanel";
    public const string SHOP_PANEL_STRING = "ShoppingPanel";
    public const string HEART_STORE_PANEL_STRING = "HeartStorePanel";
    public const string FB_CONNECT_PANEL_STRING = "ConnectFbPanel";
    public const string FB_LOGOUT_PANEL_STRING = "FbLogoutPanel";
    public const string HELP_PANEL_STRING = "HelpPanel";
    public const string LANGUAGES_PANEL_STRING = "LanguagesPanel";
    public const string BOOSTER_INFO_PANEL_STRING = "BoosterInfoPanel";
    public const string SHOP_ITEM_BOUGHT_PANEL_STRING = "ShopItemBoughtPanel";
    public const string SHOP_INFO_PANEL_STRING = "ShopInfoPanel";
    public const string CHAPTER_GATE_PANEL_STRING = "NewChapterGatePanel";
    public const string CHAPTER_GATE_COMPLETE_PANEL_STRING = "NewChapterGateCompletedPanel";
    public const string SUPPORT_FRIEND_PANEL_STRING = "SupportFriendPanel";
    public const string ASK_FRIEND_PANEL_STRING = "AskFriendsPanel";
    public const string FEED_PANEL_STRING = "FeedPanel";
    /// <summary>
    /// The stretched dialog maps to the plain "DialogPanel", while the generic dialog on the next
    /// line uses "GenericDialogPanel".
    /// </summary>
    public const string DIALOG_STRETCHED_PANEL_STRING = "DialogPanel";
    public const string DIALOG_GENERIC_PANEL_STRING = "GenericDialogPanel";
    public const string CONFIRMATION_PANEL_STRING = "ConfirmationPanel";
    public const string OUT_OF_MOVES_PANEL_STRING = "OutOfMovesPanel";
    public const string GOLD_REWARD_PANEL_STRING = "GoldRewardPopupPanel";
    public const string LEVEL_COMPLETE_POPUP_PANEL_STRING = "LevelCompletePopupPanel";
    public const string OBJECTIVE_SUMMARY_PANEL_STRING = "ObjectiveSummaryPanel";
    public const string CHAPTER_GATE_UNLOCK_SUCCESS_PANEL_STRING = "ChapterGateCongratsPanel";
    public const string CHAPTER_GATE_UNLOCK_FAIL_PANEL_STRING = "ChapterGateFailPanel";
    public const string CONNECTION_LOST_PANEL_STRING = "ConnectionLostPanel";
    public const string BOOSTER_UNLOCKED_PANEL_STRING = "BoosterUnlockPanel";
    public const string FREE_GOLD_PANEL_STRING = "FreeGoldPanel";
    public const string RATE_US_PANEL_STRING = "RateUsPanel";
    public const string FEEDBACK_PANEL_STRING = "FeedbackPanel";
    /// <summary>
    /// "PopupPanel" is its own value, separate from the other names that contain "Popup", such as
    /// "GoldRewardPopupPanel".
    /// </summary>
    public const string POPUP_SCREEN_STRING = "PopupPanel";
    public const string BUY_ALL_TORCH_PANEL_STRING = "BuyAllTorchPanel";
    public const string HEART_ANIM_PANEL_STRING = "HeartAnimPanel";
    public const string GAME_EXIT_PANEL_STRING = "GameExitPanel";
    public const string FB_BOSS_SHARE_POPUP_STRING = "ShareBossCompletePanel";
    public const string GIVE_REWARD_STRING = "GiveRewardPanel";
    public const string SPECIAL_HINT_PANEL_STRING = "SpecialHintPanel";
    public const string LEAVE_LEVEL_PANEL_STRING = "LeaveLevelPanel";
    public const string LOADING_PANEL_STRING = "LoadingPanel";
    public const string COMING_SOON_PANEL_STRING = "ComingSoonPanel";
    public const string TUTORIAL_PANEL_STRING = "TutorialPanel";
    public const string BOOSTER_HINT_PANEL_STRING = "BoosterHintPanel";
    public const string MAXHEART_BUNDLE_PANEL_STRING = "GoldPlusMaxHeartPanel";
    public const string LONG_RUN_BUNDLE_PANEL_STRING = "LongRunBundlePanel";

    /// <summary>
    /// This is the only value that starts with a digit, "1st", so it cannot be reused unchanged as
    /// a C# identifier.
    /// </summary>
    public const string FIRST_TIME_BUNDLE_PANEL_STRING = "1stTimeBuyerOfferPanel";
    public const string STARTER_PACKAGE_BUNDLE_PANEL_STRING = "StarterPackagePanel";
    public const string BUNDLE_WINDOW_PANEL_STRING = "BundleWindowPanel";
    public const string DAILY_QUESTS_PANEL_STRING = "DailyQuestPanel";
    public const string DAILY_QUESTS_DETAILS_PANEL_STRING = "DailyQuestPopupPanel";
    public const string DAILY_QUESTS_SKIP_PANEL_STRING = "DailyQuestSkipPanel";
    public const string DATA_CUBES_PANEL_STRING = "DataCubesPanel";
    /// <summary>
    /// "EmptyPanel" is a non-empty name like every other value here, not an empty string.
    /// </summary>
    public const string EMPTY_PANEL_STRING = "EmptyPanel";
}
