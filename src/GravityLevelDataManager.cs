/*
 * A lazily created singleton that, on first access, loads every chapter and level into
 * dictionaries keyed by ID and builds the AdventureData from the chapters. Load can be called
 * again to rebuild everything from scratch. Lookups by level ID then convert the stored level into
 * its LevelData form.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityCore;

/* 
	Gravity Level Data Manager Singleton class.
	Serves as Main data storage for level, adventure etc
	 * */
public class GravityLevelDataManager
{
	private static GravityLevelDataManager instance;

	private AdventureData adventureData;
	private Dictionary<string, GravityChapterData> chapterDict = new Dictionary<string, GravityChapterData>();
	private Dictionary<string, GravityLevelData> levelDict = new Dictionary<string, GravityLevelData>();

	/// <summary>
	/// Private, so the only way to get an instance is through Instance, which loads data as it
	/// constructs.
	/// </summary>
	private GravityLevelDataManager()
	{
		Load();
	}
	
	public static GravityLevelDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GravityLevelDataManager();
			}
			return instance;
		}
	}

	public void Load()
	{
		//  load all chapter data
		string[] chapterIDs = GravityChapterData.GetChapterList();
		
		// The dictionary is cleared so that a repeated Load does not throw on keys added by the
		// previous run. A duplicate ID within one list still makes Add throw ArgumentException.
		chapterDict.Clear();
		for(int x = 0; x < chapterIDs.Length; x++)
		{
			chapterDict.Add(chapterIDs[x], GravityChapterData.GetChapterData(chapterIDs[x]));
		}

		// populate PPLSDK datbase
		adventureData = new AdventureData();
		// Chapters are added in dictionary enumeration order. Chapters whose conversion returns
		// null are left out of the adventure.
		foreach(KeyValuePair<string, GravityChapterData> chapterPair in chapterDict)
		{
			ChapterData chapterData = chapterPair.Value.GetPPLSDKChapterData();
			if (chapterData!=null)
			{
				adventureData.Add(chapterData);
			}
		}


		// load all level data
        string[] levelIDs = GravityLevelData.GetLevelList();

		levelDict.Clear();
        // Each level ID is fetched and stored under that ID, so GetPPLSDKLevelData can only find
        // levels listed here.
        for (int x = 0; x < levelIDs.Length; x++)
		{
			levelDict.Add(levelIDs[x], GravityLevelData.GetLevelData(levelIDs[x]));
		}
   
	}

	public LevelData GetPPLSDKLevelData(string id)
	{
		// An ID missing from levelDict throws KeyNotFoundException.
		return levelDict[id].GetPPLSDKLevelData();
	}

	public AdventureData GetPPLSDKAdventureData()
	{
		return adventureData;
	}

  
}
