/// <summary>
/// Holds the game's fixed values as nested constant classes and structs. These cover booster names,
/// kinds, string keys, unlock levels, gold costs and tutorial counts; per-chapter torch-count keys
/// with limits rising by 20 from 20 to 100; gold pack prices with regular and FTB amounts; and gold
/// costs of other purchasables. SpecialLevelIconConstants is the only part with runtime state: its
/// constructor fills a dictionary mapping levels 20, 40, 60, 80 and 100 to a sprite name and
/// intended width. HasSpecialIcon reports whether a level has an entry. GetSpecialIcon indexes the
/// dictionary directly and throws KeyNotFoundException for any other level.
/// </summary>
public class BoosterConstants
{
	public const string PRE_LEVEL_AREA_BOMB_NAME = "Whirlwind";
	public const string PRE_LEVEL_LINE_BOMB_NAME = "Limestone";
	public const string PRE_LEVEL_COLOR_BOMB_NAME = "Magic Dust";
	public const string PRE_LEVEL_MOREMOVES_NAME = "More Moves";
	
	public enum PreLevelBoosterType {
		AREA_BOMB,
		LINE_BOMB,
		COLOR_BOMB,
		MORE_MOVES
	}

	public enum MainGameBoosterType {
		AXE,
		WHIRLWIND,
		LIMESTONE,
		MAGIC_DUST
	}

	public const string PRE_LEVEL_WHIRLWIND_KEY = "PreLevelBoosterWhirlwind";
	public const string PRE_LEVEL_LIMESTONE_KEY = "PreLevelBoosterLimestone";
	public const string PRE_LEVEL_MAGICDUST_KEY = "PreLevelBoosterMagicDust";
	public const string PRE_LEVEL_MOREMOVES_KEY = "PreLevelBoosterMoves";

	public const string INGAME_DESTROY_OBSTACLE_KEY = "InGameBoosterDestroyObstacle";
	public const string INGAME_WHIRLWIND_KEY = "InGameBoosterWhirlwind";
	public const string INGAME_LIMESTONE_KEY = "InGameBoosterLimestone";
	public const string INGAME_MAGIC_DUST_KEY = "InGameBoosterMagicdust";

	public const string INGAME_ADD_MOVES_KEY = "ExtraMoves";
	public const string INGAME_OUT_MOVES_KEY = "ExtraMovesWithFreeBooster";

	public struct RequiredLevelToUnlock {
		public const int PRE_LEVEL_AREA_BOMB_BOOSTER = 29;
		public const int PRE_LEVEL_LINE_BOMB_BOOSTER = 32;
		public const int PRE_LEVEL_COLOR_BOMB_BOOSTER = 35;
		public const int PRE_LEVEL_MOREMOVES_BOOSTER = 4;

		public const int MAIN_GAME_AXE_BOOSTER = 13;
		public const int MAIN_GAME_WHIRLDWIND_BOOSTER = 22;
		public const int MAIN_GAME_LIMESTONE_BOOSTER = 25;
		public const int MAIN_GAME_MAGIC_DUST = 28;
	}

	public struct DragonStoreLevelToUnlock {
		
		public const int MAIN_GAME_AXE_BOOSTER = 14;
		public const int MAIN_GAME_WHIRLDWIND_BOOSTER = 23;
		public const int MAIN_GAME_LIMESTONE_BOOSTER = 26;
		public const int MAIN_GAME_MAGIC_DUST = 29;
	}

	public struct GoldAmount {
		public const int PRE_LEVEL_AREA_BOMB_BOOSTER = 10;
		public const int PRE_LEVEL_LINE_BOMB_BOOSTER = 10;
		public const int PRE_LEVEL_COLOR_BOMB_BOOSTER = 10;
		
		public const int MAIN_GAME_AXE_BOOSTER = 10;
		public const int MAIN_GAME_WHIRLDWIND_BOOSTER = 10;
		public const int MAIN_GAME_LIMESTONE_BOOSTER = 10;
		public const int MAIN_GAME_MAGIC_DUST = 10;
	}

	public struct TutorialAmount
	{
		public const int MAIN_GAME_AXE_BOOSTER = 3;
		public const int MAIN_GAME_WHIRLDWIND_BOOSTER = 2;
		public const int MAIN_GAME_LIMESTONE_BOOSTER = 2;
		public const int MAIN_GAME_MAGIC_DUST = 2;
	}
}

public class ChapterGateConstants
{
	public struct ChapterGate1 {
		public const string CURRENT_TORCH_COUNT_KEY = "CURRENT_TORCH_COUNT_CH1_KEY";
		
		
		public const int torchLimit = 20;
	}

	public struct ChapterGate2 {

		public const string CURRENT_TORCH_COUNT_KEY = "CURRENT_TORCH_COUNT_CH2_KEY";
		
		public const int torchLimit = 40;
	}

	public struct ChapterGate3 {
		public const string CURRENT_TORCH_COUNT_KEY = "CURRENT_TORCH_COUNT_CH3_KEY";
		
		public const int torchLimit = 60;
	}

	public struct ChapterGate4 {
		public const string CURRENT_TORCH_COUNT_KEY = "CURRENT_TORCH_COUNT_CH4_KEY";

		public const int torchLimit = 80;
	}

	public struct ChapterGate5 {
		
		public const string CURRENT_TORCH_COUNT_KEY = "CURRENT_TORCH_COUNT_CH5_KEY";

		public const int torchLimit = 100;
	}
}

public class GoldPriceConstants
{
	public const float STARTER_TEMP_PRICE = 0.99f;
	public const float MAXHEART_TEMP_PRICE = 19.99f;
	public const float LONGRUN_TEMP_PRICE = 43.99f;

	public struct GoldFifthTier {
		public const float GOLD_PRICE = 99.99f;
		public const int GOLD_AMOUNT = 1200;
		public const int FTB_GOLD_AMOUNT = 2100;
	}

	public struct GoldFirstTier {
		public const float GOLD_PRICE = 1.99f;
		public const int GOLD_AMOUNT = 15;
		public const int FTB_GOLD_AMOUNT = 27;
	}

	public struct GoldFourthTier {
		public const float GOLD_PRICE = 49.99f;
		public const int GOLD_AMOUNT = 560;
		public const int FTB_GOLD_AMOUNT = 980;
	}

	public struct GoldSecondTier {
		public const float GOLD_PRICE = 4.99f;
		public const int GOLD_AMOUNT = 50;
		public const int FTB_GOLD_AMOUNT = 88;
	}

	public struct GoldThirdTier {
		public const float GOLD_PRICE = 19.99f;
		public const int GOLD_AMOUNT = 210;
		public const int FTB_GOLD_AMOUNT = 368;
	}
}

public class PurchaseableConstants
{
	public struct ChapterGateMapPieceData {
		public const int GOLD_AMOUNT_GATE_10001 = 12;
		public const int GOLD_AMOUNT_GATE_10002 = 14;
		public const int GOLD_AMOUNT_GATE_10003 = 16;
		public const int GOLD_AMOUNT_GATE_10004 = 18;
		public const int GOLD_AMOUNT_GATE_10005 = 20;
	}

	public struct LongerConnectRangeData {
		public const int GOLD_AMOUNT = 120;
	}

	public struct MaxHeartsData {
		public const int GOLD_AMOUNT = 60;
	}

	public struct PlusMovesData {
		public const int MOVES_ADDED = 5;
		public const int GOLD_AMOUNT = 12;
		public const int WITH_BOOSTER_GOLD_AMOUNT = 15;
	}

	public struct ReduceHeartCooldownData {
		public const int GOLD_AMOUNT = 60;
	}

	public struct RefillPerHeartData {
		public const int GOLD_AMOUNT = 2;
	}

	public struct TimeMovesData {
		public const int TIME_SECONDS_ADDED = 30;
		public const int GOLD_AMOUNT = 15;
	}

	public struct VIPPassData {
		public const int GOLD_AMOUNT = 40;
	}
}

public class SpecialLevelIconConstants
{
	public const string KING_BOSS_SPRITE_NAME = "king";
	public const string KNIGHT_BOSS_SPRITE_NAME = "knight";
	public const string BUTCHER_BOSS_SPRITE_NAME = "butcher";
	public const string MAYOR_BOSS_SPRITE_NAME = "mayor";
	public const string BANDIT_BOSS_SPRITE_NAME = "bandit_miley";
	
	private System.Collections.Generic.Dictionary<int, SpecialLevelIconHolder> specialLevelIcons;

	public SpecialLevelIconConstants()
	{
		this.specialLevelIcons = new System.Collections.Generic.Dictionary<int, SpecialLevelIconHolder>();
		Initialize();
	}

	void Initialize()
	{
		SpecialLevelIconHolder kingIcon = new SpecialLevelIconHolder(KING_BOSS_SPRITE_NAME, 100);
		this.specialLevelIcons.Add(20, kingIcon);

		SpecialLevelIconHolder knightIcon = new SpecialLevelIconHolder(KNIGHT_BOSS_SPRITE_NAME, 140);
		this.specialLevelIcons.Add(40, knightIcon);

		SpecialLevelIconHolder butcherIcon = new SpecialLevelIconHolder(BUTCHER_BOSS_SPRITE_NAME, 200);
		this.specialLevelIcons.Add(60, butcherIcon);

		SpecialLevelIconHolder mayorIcon = new SpecialLevelIconHolder(MAYOR_BOSS_SPRITE_NAME, 140);
		this.specialLevelIcons.Add(80, mayorIcon);

		SpecialLevelIconHolder banditIcon = new SpecialLevelIconHolder(BANDIT_BOSS_SPRITE_NAME, 100);
		this.specialLevelIcons.Add(100, banditIcon);


	}

	public bool HasSpecialIcon(int levelNum)
	{
		return this.specialLevelIcons.ContainsKey(levelNum);
	}
	
	public SpecialLevelIconHolder GetSpecialIcon(int levelNum)
	{
		return this.specialLevelIcons[levelNum];
	}
	
	public struct SpecialLevelIconHolder
	{
		public readonly string spriteName;
		public readonly int intendedWidth;

		
		public SpecialLevelIconHolder(string spriteName, int intendedWidth)
		{
			this.spriteName = spriteName;
			this.intendedWidth = intendedWidth;
		}
	}
}
