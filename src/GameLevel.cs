using UnityEngine;
using System.Collections.Generic;

public class GameLevel : MonoBehaviour {

	/*
	 * Template
	 */

	// Designing Level
	// LB - Title
	// LC - Chapter
	// LD - Level
	// LE - Design difficulty 
	// LF-LL  = Balloon number 1 - max number of balloons
	// LM - Level reward
	// LN - Objectives
	// LO - Limit
	// LP - Number of moves
	// LQ - Time limit
	// LR - target score goal
	// LS - Obstruction = "Type|X,Y;+;"
	// LT - Group = "Type|X,Y;+;"
	// LU - Spawn = "Top", "Center", "Bottom"
	// LV - Additional info1
	// LW - Additional info2

	// Save
	// Note: Put the following +100000

	[SerializeField] private int levelID;
	[SerializeField] private  string levelName;
	// Layout
	[SerializeField] private List<TileData> dataList;
	[SerializeField] private SpawnPoint spawnArea;
	[SerializeField] private GameObject container;
	[SerializeField] private GameObject bg;
	// Gameplay logic
	[SerializeField] private int maxTiles = 40;
	/// <summary>
	/// Obstruction and tileGroup use the "Type|X,Y;+;" layout from the template above; empty means
	/// none.
	/// </summary>
	[SerializeField] private string obstruction = string.Empty;
	[SerializeField] private string tileGroup = string.Empty;
	// Limit, Objective
	[SerializeField] private string levelLimit = string.Empty;
	[SerializeField] private string levelObjectives = string.Empty;

	// Getter
	public int LevelID { get { return levelID; } }
	public string LevelName { get { return levelName; } }
	public SpawnPoint SpawnArea { get { return spawnArea; } }
	public int MaxTiles { get { return maxTiles; } }
	public string Obstruction { get { return obstruction; } }
	public string TileGroup { get { return tileGroup; } }
	public string LevelLimit { get { return levelLimit; } }
	public string LevelObjectives { get { return levelObjectives; } }

	/// <summary>
	/// Returns the serialized list itself, so callers that modify it change this level's layout.
	/// </summary>
	public List<TileData> GetTileData() { return dataList; }

	void OnStart()
	{
	}

	// Use this for initialization
	void Awake () {
	}

	void Start()
	{
	}
}
