/// <summary>
/// String constants used as keys for the analytics event buffer in AnalyticsDataStorage. The EVENT_
/// constants name the top-level events in its outer dictionary, and the DATA_ constants name the
/// values stored inside each event's inner dictionary. Each constant's value is identical to its
/// name, so keys read the same in logs as in code.
/// </summary>
public class AnalyticsDataKeys
{
    /// <summary>
	/// Event keys
	/// </summary>
	public const string EVENT_LEVEL_PLAY_KEY = "EVENT_LEVEL_PLAY_KEY";
	public const string EVENT_LEVEL_RETRY_KEY = "EVENT_LEVEL_RETRY_KEY";
	public const string EVENT_LEVEL_SUCCESS_KEY = "EVENT_LEVEL_SUCCESS_KEY";
	public const string EVENT_LEVEL_FAILED_KEY = "EVENT_LEVEL_FAILED_KEY";
	public const string EVENT_GAME_BOARD_ACTION_KEY = "EVENT_GAME_BOARD_ACTION_KEY";	
	public const string EVENT_SELECT_ITEM_KEY = "EVENT_SELECT_ITEM_KEY";
	public const string EVENT_GET_ITEM_KEY = "EVENT_GET_ITEM_KEY";	
	public const string EVENT_SELECT_GOLD_KEY = "EVENT_SELECT_GOLD_KEY";
	public const string EVENT_GET_GOLD_KEY = "EVENT_GET_GOLD_KEY";
	public const string EVENT_VIRALITY_ACTION_KEY = "EVENT_VIRALITY_ACTION_KEY";
    
    /// <summary>
    /// Data keys
    /// </summary>
    public const string DATA_LEVEL_NUMBER_KEY = "DATA_LEVEL_NUMBER_KEY";
    /// <summary>
    /// Stored as the int value of an Analytics.ScreenType, because readers unbox it as int before
    /// casting it to the enum.
    /// </summary>
    public const string DATA_SCREEN_SOURCE_KEY = "DATA_SCREEN_SOURCE_KEY";
    public const string DATA_LEVEL_TYPE_KEY = "DATA_LEVEL_TYPE_KEY";
    public const string DATA_LEVEL_RETRY_KEY = "DATA_LEVEL_RETRY_KEY";    
    public const string DATA_LEVEL_SCORE_KEY = "DATA_LEVEL_SCORE_KEY";
    public const string DATA_LEVEL_TARGET_SCORE_KEY = "DATA_LEVEL_TARGET_SCORE_KEY";
    public const string DATA_LEVEL_MOVE_USED_KEY = "DATA_LEVEL_MOVE_USED_KEY";
    /// <summary>
    /// Read back by SuccessLevelEvent as the level's move limit.
    /// </summary>
    public const string DATA_LEVEL_MOVE_CONSTAINT_KEY = "DATA_LEVEL_MOVE_CONSTAINT_KEY";
    public const string DATA_LEVEL_PLAY_COUNT_KEY = "DATA_LEVEL_PLAY_COUNT_KEY";
    /// <summary>
    /// The value under this key must be a boxed float: FailedLevelEvent unboxes it with a float
    /// cast, which rejects a boxed int.
    /// </summary>
    public const string DATA_LEVEL_PERCENT_COMPLETED_KEY = "DATA_LEVEL_PERCENT_COMPLETED_KEY";

    public const string DATA_GOLD_AMOUNT_KEY = "DATA_GOLD_AMOUNT_KEY";
    public const string DATA_PRODUCT_ID_KEY = "DATA_PRODUCT_ID_KEY";
    public const string DATA_ITEM_ID_KEY = "DATA_ITEM_ID_KEY";
    public const string DATA_VIRAL_ACTION_TYPE_KEY = "DATA_VIRAL_ACTION_TYPE_KEY";
    public const string DATA_ACCEPTED_ALL_MESSAGE_KEY = "DATA_ACCEPTED_ALL_MESSAGE_KEY";
}
