/// <summary>
/// Holds the string keys under which GamePlayMetrics stores its per-level counters in GamePlayData.
/// Most keys are used whole. The fields are plain static strings, so every caller reads the same
/// shared values, and a key must match exactly for an existing counter to be reached.
/// </summary>
public static class GameMetricNames
{
	public static string SCORE = "Score";
	public static string PLAY_TIME = "Play_Time";
	public static string MOVES_STARTED = "Moves_Started";
	public static string MOVES_FAILED = "Moves_Failed";
    public static string MOVES_SUCCESS = "Moves_Success";
	public static string OBJECTIVE_CURRENT = "Objective_Current";
	public static string OBJECTIVE_TOTAL = "Objective_Total";
	public static string BOMBS_CREATED = "Bombs_Created";
	public static string BOMBS_TRIGGERED = "Bombs_Triggered";
	public static string BOMBS_CREATED_END = "Bombs_Created_End";
	public static string BOMBS_TRIGGERED_END = "Bombs_Triggered_End";
	public static string CUBES_CREATED = "Cubes_Created";
	public static string CUBES_DESTROYED = "Cubes_Destroyed";
	public static string COLLECTIBLES_CREATED = "Collectibles_Created";
	public static string COLLECTIBLES_DESTROYED = "Collectibles_Destroyed";
	public static string BLOCKER_DESTROYED = "Blocker_Destroyed";
	public static string IMPURITY_DESTROYED = "Impurity_Destroyed";   
    /// <summary>
    /// Used as a prefix: callers append a tile type number, so type 2 is counted under
    /// Cube_Collected_2. CHAIN_CUBES works the same way with a chain length.
    /// </summary>
    public static string CUBE_COLLECTED = "Cube_Collected_";
	public static string SHAKE_USED = "Shake_Used";
	public static string BOSS_DAMAGED = "Boss_Damaged";
    public static string CHAIN_CUBES = "Chain_Cubes_";
	public static string DISEASE_CREATED = "Disease_Created";
	public static string DISEASE_DESTROYED = "Disease_Destroyed";

	/// <summary>
	/// These keys are written once a result is known: LogStarCount overwrites STARS, LogMovesLeft
	/// overwrites MOVES_LEFT, and LogBoosterUsed adds one to BOOSTERS_USED.
	/// </summary>
	public static string STARS = "Stars";
	public static string MOVES_LEFT = "MovesLeft";
	public static string BOOSTERS_USED = "BoostersUsed";
    
	/// <summary>
	/// Joined to a gacha name with an underscore by LogGachaUsed, giving one counter per gacha
	/// name.
	/// </summary>
	public static string GACHA = "GACHA";
	
}
