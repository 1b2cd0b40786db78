/// <summary>
/// Five gold reason values, each fixed to an explicit integer from 0 to 4.
/// </summary>
public enum GoldReason {
	QUEST_REWARD = 0,
	AD_REWARD = 1,
	TUTORIAL_REWARD = 2,
	SKIP_QUEST = 3,
	PURCHASE_TRANSACTION = 4
}
