/// <summary>
/// Reward shown by GiveRewardScreen; same order as QuestReward.RewardType, whose ints are passed in.
/// </summary>
public enum GiveRewardType {
	HEART = 0,
	TORCH = 1,
	IN_GAME_AXE = 2,
	IN_GAME_WHIRLWIND = 3,
	IN_GAME_LIMESTONE = 4,
	IN_GAME_MAGICDUST = 5,
	PRE_WHIRLWIND = 6,
	PRE_LIMESTONE = 7,
	PRE_MAGICDUST = 8,
	GOLD = 9
}
