using UnityEngine;

/// <summary>
/// Reward constants.
/// </summary>
public class RewardConstants {
	
	///Reward Gold
	/// <summary>
	/// The three star bonus gold.
	/// </summary>
	public const string THREE_STAR_BONUS_GOLD = "threeStars";

	/// <summary>
	/// The free booster.
	/// </summary>
	public const string FREE_BOOSTER = "freeBooster";

	/// <summary>
	/// The chapter unlock bonus gold.
	/// </summary>
	public const string CHAPTER_UNLOCK_BONUS_GOLD = "chapterUnlock";

	/// <summary>
	/// The chapter unlock bonus gold special 1.
	/// </summary>
	public const string CHAPTER_UNLOCK_BONUS_GOLD_SPECIAL_1 = "chapterUnlock_Special_1";

	/// <summary>
	/// The use booster gold.
	/// </summary>
	public const string USE_BOOSTER_GOLD = "useBooster";

	/// <summary>
	/// The max heart bundle.
	/// </summary>
	public const string MAX_HEART_BUNDLE = "maxHeartBundle";

	/// <summary>
	/// The long run bundle.
	/// </summary>
	public const string LONG_RUN_BUNDLE = "longRunBundle";

	/// <summary>
	/// The starter package bundle.
	/// </summary>
	public const string STARTER_PACKAGE_BUNDLE = "starterPackageBundle";

	/// <summary>
	/// The first time gold offer bundle.
	/// </summary>
	public const string FIRSTIME_GOLD_OFFER_BUNDLE = "firstTimeGoldOffer";

	/// <summary>
	/// The test gold.
	/// </summary>
	public const string TEST_GOLD = "test";

	#region PreLevel Reward Booster

	/// <summary>
	/// The pre level booster whirlwind.
	/// </summary>
	public const string PRE_LEVEL_BOOSTER_WHIRLWIND = "preLevelBooster_Whirlwind";

	/// <summary>
	/// The pre level booster limestone.
	/// </summary>
	public const string PRE_LEVEL_BOOSTER_LIMESTONE = "preLevelBooster_Limestone";

	/// <summary>
	/// The pre level booster magic dust.
	/// </summary>
	public const string PRE_LEVEL_BOOSTER_MAGICDUST = "preLevelBooster_MagicDust";
	#endregion

	#region REWARDS ADS
	/// <summary>
	/// The reward ads gold.
	/// </summary>
	public const string REWARD_ADS_GOLD = "RewardAds_Gold";

	/// <summary>
	/// The reward ads search time.
	/// </summary>
	public const string REWARD_ADS_SEARCH_TIME_HALF = "RewardAds_SearchTimeHalf_";
	#endregion

	/// <summary>
	/// The F b_ login_ reward.
	/// </summary>
	public const string FB_LOGIN_REWARD = "FB_Login_Reward";


	/// <summary>
	/// Groups the popup titles apart from the reward identifiers above, so changing a title's
	/// wording doesn't alter any reward identifier. It holds only constants and is never meant to
	/// be instantiated, so callers use RewardConstants.RewardTitle.GOLD_REWARD_TITLE and similar.
	/// Because these are const, their values are copied into every caller when it compiles, so any
	/// assembly that uses them must be rebuilt to see a new title. The titles are fixed English
	/// text.
	/// </summary>
	public struct RewardTitle
	{
		/// <summary>
		/// The gold reward title.
		/// </summary>
		public const string GOLD_REWARD_TITLE = "Gold Reward";

		/// <summary>
		/// The heart reward title.
		/// </summary>
		public const string HEART_REWARD_TITLE = "Heart Reward";

		/// <summary>
		/// The torch reward title.
		/// </summary>
		public const string TORCH_REWARD_TITLE = "Torch Reward";

		/// <summary>
		/// The booster reward title.
		/// </summary>
		public const string BOOSTER_REWARD_TITLE = "Booster Reward";
	}
}
