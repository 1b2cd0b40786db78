/// <summary>
/// Holds the string keys that the quest JSON writers use for both the PlayerPrefs strings and the
/// definition files. Renaming a key here changes the output of both, so data saved under the old
/// name would no longer match the new key.
/// </summary>
public class QuestJSONKeys {
	//main, side quest
	public const string QUEST_ID_KEY 				= "QuestID";
	public const string QUEST_TITLE_KEY 			= "Title";
	public const string QUEST_CHAPTER_NUM_KEY 		= "Chapter";
	public const string QUEST_ICON_KEY				= "QuestIcon";
	public const string QUEST_GIVER_KEY				= "QuestGiver";
	
	public const string QUEST_DESCRIPTION_KEY		= "Description";
	public const string QUEST_DIALOG_KEY			= "Dialog";
	
	public const string QUEST_REWARD_TYPE_KEY		= "RewardType";
	public const string QUEST_REWARD_VALUE_KEY		= "RewardValue";
	public const string QUEST_REWARD_CLAIMED_KEY	= "RewardClaimed";
	
	public const string QUEST_COUNTER_TYPE_KEY		= "CounterType";
	public const string QUEST_COUNTER_PROGRESS_KEY	= "CounterProgress";
	public const string QUEST_COUNTER_LIMIT_KEY		= "CounterLimit";
	
	public const string QUEST_SPECIFIC_LEVEL_KEY	= "SpecificLevel";
	
	public const string QUEST_SKIP_COST_KEY			= "SkipCost";
	
	//SIDE QUESTS
	public const string QUEST_IS_ONE_TIME_KEY		= "IsOneTime";
	public const string QUEST_IS_PRESET_KEY			= "IsPreset";
	
	/// <summary>
	/// Both the progress writer and the definition writer nest per-pair objects under this key,
	/// each keyed by its pair index "0", "1" and so on.
	/// </summary>
	public const string SIDE_QUESTS_COUNTER_PAIRS_KEY = "CounterPairs";
	
	public const string SIDE_QUESTS_ROLLED_INDEX_KEY = "RolledIndex";
	
	//ALL
	public const string QUEST_PREREQ_HEADER_KEY		= "QuestPrerequisite";
	public const string QUEST_PREREQ_TYPE_KEY		= "PrereqType";
	public const string QUEST_MIN_LEVEL_KEY			= "MinLevel";
	public const string QUEST_PREREQ_QUEST_ID_KEY	= "PrevQuestID";
	
	//ACTIVE QUESTS
	public const string QUEST_ACTIVE_HEADER_KEY		= "ActiveQuests";
}
