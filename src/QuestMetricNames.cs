/*
 * Key names for persistent counters; those down to STARS_COLLECTED are used by GameTotalMetrics,
 * and a prefix is joined with a name or number, such as a cube color or chain length, to form one
 * counter's key.
 */
using UnityEngine;

/// <summary>
/// Quest metric types.  This will be stored as a list of values in a dictionary.
/// </summary>
public static class QuestMetricNames {

	public static string DRAGONS_COLLECTED_ = "dragonsCollected_";
	public static string DRAGONS_CHAIN_COMBOS = "dragonsChainsCombos_";
	public static string DRAGON_CHAIN_KEY = "dragonChains";
	public static string BOMBS_CREATED_ = "bombsCreated_";
	public static string BLOCKER_COLLECTED_ = "blockerCollected_";
	public static string DIAMONDS_COLLECTED = "diamondsCollected";
	/// <summary>
	/// Same value as BLOCKER_COLLECTED_, so collectible and blocker counters share one prefix.
	/// </summary>
	public static string COLLECTED_OBJECTS = "blockerCollected_";
	public static string STARS_COLLECTED = "starsCollected";

	public static string SENT_HEARTS = "sentHearts";
	public static string SENT_MAPPIECE = "sentMapPieces";
	public static string SENT_MOVES = "sentMoves";
	public static string SENT_INVITES = "sentInvites";

	public static string PLAY_JUICECUBES = "playJuiceCubes";
	public static string PLAY_JUNGLECUBES = "playJungleCubes";
	public static string PLAY_RANCHRUN = "playRanchRun";
}
