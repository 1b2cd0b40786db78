/*
 * Keeps lifetime gameplay counters in PlayerPrefs, one int per key, where each key is a
 * QuestMetricNames prefix joined with a cube color, chain length, bomb type, blocker name or
 * collectible name. The Log methods add per-session count dictionaries through AddToMetric,
 * ResetTotalMetrics zeroes the known counters, and GetMetricsText reads them into a text report.
 * Chain lengths are open-ended, so an underscore-joined list of every length seen is kept under
 * DRAGON_CHAIN_KEY, and reset and report both read it to find the chain counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameTotalMetrics  {

	public GameTotalMetrics () {
		

	}

	/// <summary>
	/// Read-modify-write: a missing key counts as 0, so the first call creates the counter at
	/// value; value defaults to 1 and is not range-checked, so a negative value lowers the total.
	/// </summary>
	public static void AddToMetric(string key, int value = 1)
	{
		int metric = PlayerPrefs.GetInt (key, 0);
		metric += value;
		PlayerPrefs.SetInt (key, metric);
	}

	public static void ResetTotalMetric( string key )
	{
		PlayerPrefs.SetInt (key, 0 );
	}

	public static int GetTotalMetric( string key )
	{
		int metric = PlayerPrefs.GetInt (key, 0);
		return metric;
	}

	/// <summary>
	/// Zeroes counters rather than deleting keys. Cube colors and the four bomb types are listed by
	/// hand, while blocker and collectible counters follow every name in their enums, so a new enum
	/// member is covered but a new color or bomb type is not.
	/// </summary>
	public static void ResetTotalMetrics()
	{
		ResetTotalMetric (QuestMetricNames.STARS_COLLECTED);
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "air");
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "fairy");
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "fire");
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "ghost");
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "lightning");
		ResetTotalMetric (QuestMetricNames.DRAGONS_COLLECTED_ + "water");

		// The chain list must be read before it is cleared below, since it is the only record of
		// which chain counters exist; an empty list splits into one empty string, which only
		// zeroes the bare prefix key.
		string dragonChainCombos = PlayerPrefs.GetString( QuestMetricNames.DRAGON_CHAIN_KEY );
		string[] cubeChains = dragonChainCombos.Split( '_');
		for ( int i = 0; i < cubeChains.Length; i++)
		{
			ResetTotalMetric( QuestMetricNames.DRAGONS_CHAIN_COMBOS + cubeChains[i] );
		}
		PlayerPrefs.SetString( QuestMetricNames.DRAGON_CHAIN_KEY, string.Empty );

		ResetTotalMetric (QuestMetricNames.BOMBS_CREATED_ + BombType.AREA_BOMB.ToString());
		ResetTotalMetric (QuestMetricNames.BOMBS_CREATED_ + BombType.LINE_BOMB.ToString());
		ResetTotalMetric (QuestMetricNames.BOMBS_CREATED_ + BombType.COLOR_BOMB.ToString());
		ResetTotalMetric (QuestMetricNames.BOMBS_CREATED_ + BombType.CROSS_BOMB.ToString());

		string[] blockerNames = Enum.GetNames( typeof(BlockerType) );
		for ( int i = 0; i < blockerNames.Length; i++ )
		{
			ResetTotalMetric( QuestMetricNames.BLOCKER_COLLECTED_ + blockerNames[ i ] );
		}
		ResetTotalMetric (QuestMetricNames.DIAMONDS_COLLECTED);

		string[] collectibleBombNames = Enum.GetNames( typeof(CollectibleType) );
		for ( int i = 0; i < collectibleBombNames.Length; i++ )
		{
			ResetTotalMetric( QuestMetricNames.COLLECTED_OBJECTS + collectibleBombNames[ i ] );
		}
	}


	/// <summary>
	/// Stars, the six cube colors and the four bomb types are always printed, even at 0, while
	/// chain, blocker and collectible lines appear only when their total is above 0.
	/// </summary>
	public static string GetMetricsText()
	{
		string tText = string.Empty;
		tText += "STARS COLLECTED: " + GetTotalMetric( QuestMetricNames.STARS_COLLECTED );

		tText += "\n\nCUBES COLLECTED";
		tText += "\n  air " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "air");
		tText += "\n  fairy " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "fairy");
		tText += "\n  fire " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "fire");
		tText += "\n  ghost " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "ghost");
		tText += "\n  lightning " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "lightning");
		tText += "\n  water " + GetTotalMetric( QuestMetricNames.DRAGONS_COLLECTED_ + "water");

		tText += "\n\nCUBE CHAINS";
		string dragonChainCombos = PlayerPrefs.GetString( QuestMetricNames.DRAGON_CHAIN_KEY );
		string[] cubeChains = dragonChainCombos.Split( '_');
		for ( int i = 0; i < cubeChains.Length; i++)
		{
			int total = GetTotalMetric( QuestMetricNames.DRAGONS_CHAIN_COMBOS + cubeChains[ i ] );
			// A chain line shows the whole key, so a count of 2 for length 5 prints
			// "dragonsChainsCombos_5 2".
			if ( total > 0 )
				tText += "\n " + QuestMetricNames.DRAGONS_CHAIN_COMBOS + cubeChains[ i ] + " " + total;
		}

		tText += "\n\nBOMBS CREATED";
		tText += "\n  " + BombType.AREA_BOMB.ToString() + " " + GetTotalMetric(QuestMetricNames.BOMBS_CREATED_ + BombType.AREA_BOMB.ToString());
		tText += "\n  " + BombType.LINE_BOMB.ToString() + " " + GetTotalMetric(QuestMetricNames.BOMBS_CREATED_ + BombType.LINE_BOMB.ToString());
		tText += "\n  " + BombType.COLOR_BOMB.ToString() + " " + GetTotalMetric(QuestMetricNames.BOMBS_CREATED_ + BombType.COLOR_BOMB.ToString());
		tText += "\n  " + BombType.CROSS_BOMB.ToString() + " " + GetTotalMetric(QuestMetricNames.BOMBS_CREATED_ + BombType.CROSS_BOMB.ToString());

		tText += "\n\nBLOCKERS COLLECTED";
		string[] blockerNames = Enum.GetNames( typeof(BlockerType) );
		for ( int i = 0; i < blockerNames.Length; i++ )
		{
			string bName = QuestMetricNames.BLOCKER_COLLECTED_ + blockerNames[ i ];
			int bCount = GetTotalMetric( bName );
			if ( bCount > 0 )
				tText += "\n   " + blockerNames[ i ] + " " + bCount;
		}
		tText += "\n   DIAMOND TOTAL " + GetTotalMetric( QuestMetricNames.DIAMONDS_COLLECTED );

		tText += "\n\nOBJECTS COLLECTED";
		string[] colObjNames = Enum.GetNames( typeof(CollectibleType) );
		for ( int i = 0; i < colObjNames.Length; i++ )
		{
			string cName = QuestMetricNames.COLLECTED_OBJECTS + colObjNames[ i ];
			int cCount = GetTotalMetric( cName );
			if ( cCount > 0 )
				tText += "\n   " + colObjNames[ i ] + " " + cCount;
		}

		return tText;
	}

	public static void LogDragonsCollected( Dictionary<string, int> dragonCount )
	{
		if ( dragonCount == null ) return;

		foreach ( string key in dragonCount.Keys )
		{
			string name = QuestMetricNames.DRAGONS_COLLECTED_ + key;
			AddToMetric( name, dragonCount[ key ] );
		}
	}

	/// <summary>
	/// Stored list entries are kept only if they parse as distinct positive ints, while new keys
	/// from chainCombos are added if not already present. Example: stored "3_5" and input {4: 2, 3:
	/// 1} add 2 to length 4 and 1 to length 3, build the list 3, 5, 4, and store "3_4_5".
	/// </summary>
	public static void LogCubeChains( Dictionary<int, int> chainCombos )
	{
		if ( chainCombos == null ) return;

		string dragonChainCombos = PlayerPrefs.GetString( QuestMetricNames.DRAGON_CHAIN_KEY );
		string[] cubeChainsStr = dragonChainCombos.Split( '_');

		List<int> chainsList = new List<int>();
		for ( int i = 0; i < cubeChainsStr.Length; i++)
		{
			int chainValue = 0;
			bool success = int.TryParse( cubeChainsStr[ i ], out chainValue );
			if ( success && chainsList.Contains( chainValue ) == false && chainValue > 0)
				chainsList.Add( chainValue );
		}

		foreach ( int key in chainCombos.Keys )
		{
			string name = QuestMetricNames.DRAGONS_CHAIN_COMBOS + key;
			AddToMetric( name, chainCombos[ key ] );
			if ( chainsList.Contains( key ) == false )
				chainsList.Add( key );
		}

		// re-order keys
		List<int> sortedChains = new List<int>();
		// Insertion sort: each value goes before the first larger one already placed, or at the
		// end; values are distinct, so ties never arise.
		for ( int i = 0; i < chainsList.Count; i++ )
		{
			int value = chainsList[ i ];
			bool hasAdded = false;
			for ( int j = 0; j < sortedChains.Count; j++ )
			{
				if ( value < sortedChains[ j ] )
				{
					sortedChains.Insert( j, value );
					hasAdded = true;
					break;
				}
			}

			if ( hasAdded == false )
			{
				sortedChains.Add( value );
			}
		}

		// Joined with '_' and no trailing separator, the format the Split('_') calls in this class
		// read back.
		dragonChainCombos = string.Empty;
		for ( int i = 0; i < sortedChains.Count; i++ )
		{
			if (i > 0)
				dragonChainCombos += "_";
			dragonChainCombos += sortedChains[i].ToString();
		}
		PlayerPrefs.SetString( QuestMetricNames.DRAGON_CHAIN_KEY, dragonChainCombos );
	}

	public static void LogBombsCreated( Dictionary<string, int> bombCount )
	{
		if ( bombCount == null ) return;

		foreach ( string key in bombCount.Keys )
		{
			string name = QuestMetricNames.BOMBS_CREATED_ + key;
			AddToMetric( name, bombCount[ key ] );
		}
	}

	/// <summary>
	/// A key containing "DIAMOND" (case-sensitive) is counted both under its own blocker key and in
	/// DIAMONDS_COLLECTED.
	/// </summary>
	public static void LogBlockersCollected( Dictionary<string, int> blockerCounters )
	{
		if ( blockerCounters == null ) return;

		foreach ( string key in blockerCounters.Keys )
		{
			string name = QuestMetricNames.BLOCKER_COLLECTED_ + key;
			AddToMetric( name, blockerCounters[ key ] );
			if ( key.Contains( "DIAMOND" ) )
			{
				AddToMetric( QuestMetricNames.DIAMONDS_COLLECTED, blockerCounters[ key ] );
			}
		}
	}

	/// <summary>
	/// COLLECTED_OBJECTS has the same value as BLOCKER_COLLECTED_, so a collectible and a blocker
	/// with the same name share one counter.
	/// </summary>
	public static void LogCollectibles( Dictionary<string, int> collectibles )
	{
		if ( collectibles == null ) return;

		foreach ( string key in collectibles.Keys )
		{
			string name = QuestMetricNames.COLLECTED_OBJECTS + key;
			AddToMetric( name, collectibles[ key ] );
		}
	}
}
