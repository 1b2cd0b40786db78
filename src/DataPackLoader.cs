/*
 * A lazily created singleton that hands LevelDataManager a loader for the level data pack, at most
 * once per run. The loader reads LevelData/LevelDataPack.json through FileManager and deserializes
 * the trimmed text as a LevelData array with JsonFx.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DataPackLoader
{
	private bool hasLoaded = false;

	#region Construction
	private static DataPackLoader sharedInstance = null;
	public static DataPackLoader Instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = new DataPackLoader();
			}
			return sharedInstance;
		}
	}

	private DataPackLoader()
	{
		
	}
	#endregion
	
	public void LoadData()
	{
		if(!hasLoaded)
		{
			LevelDataManager.Init(LoadLevelDataPack);
			// The flag is set after Init returns, so every later LoadData call does nothing.
			hasLoaded = true;
		}
	}

	private List<LevelData> LoadLevelDataPack()
	{				
		string json = FileManager.LoadAppFile("LevelData/LevelDataPack.json");
		return new List<LevelData>( JsonReader.Deserialize<LevelData[]>(json.Trim()) );
	}
}
