/*
 * Keeps a compact summary list with one entry per level, built from full level data and stored as
 * a single JSON file. SetupLevels fills it from GravityLevelData objects, SaveData writes it under
 * the project's StreamingAssets folder, and LoadData reads it back through FileManager, then runs
 * SetupAfterLoad on each entry. GetLevelData looks up entries by 1-based level number.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System;

namespace GravityCore
{
	[Serializable]
	[JsonName ("GravityLevelSummaryData")]
	public class GravityLevelSummaryData
	{
		public GravitySimpleLevelData[] levelData; 

		private const string STREAM_PATH = "GCData/levelsummary.json";
		/// <summary>
		/// This absolute path is used only for writing; LoadData reads through FileManager with the
		/// relative STREAM_PATH.
		/// </summary>
		private static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;

		/// <summary>
		/// Save Level summary as json format
		/// </summary>
		public void SaveData()
		{
			JsonWriterSettings jsonWriterSettings = new JsonWriterSettings ();
			jsonWriterSettings.PrettyPrint = true;
			jsonWriterSettings.TypeHintName = "__Type";
			
			JsonWriter jsonWriter = new JsonWriter (BASE_PATH, jsonWriterSettings);
			jsonWriter.Write (this);
			jsonWriter.TextWriter.Flush ();
			jsonWriter.TextWriter.Close ();
		}

		/// <summary>
		/// Load level summary from json file
		/// </summary>
		/// <returns>level summary data.</returns>
		public static GravityLevelSummaryData LoadData()
		{
			string json = FileManager.LoadAppFile (STREAM_PATH);

			// An empty read logs a warning and returns null, so callers must handle a missing
			// summary.
			if(json.Length == 0)
			{
				Debug.LogWarning ("Cannot load: " + STREAM_PATH);
				return null;
			}

			json = json.Trim ();

			JsonReaderSettings jsonReaderSetting = new JsonReaderSettings ();
			jsonReaderSetting.TypeHintName = "__Type";
			
			JsonReader jsonReader = new JsonReader (json);
			GravityLevelSummaryData gravityLevelData = jsonReader.Deserialize < GravityLevelSummaryData > ();
			gravityLevelData.SetupAfterLoad();
			return gravityLevelData;
		}
		
		/// <summary>
		/// Copy from Gravity Level Data list
		/// </summary>
		/// <param name="levelList">Level list.</param>
		public void SetupLevels (List<GravityLevelData> levelList)
		{			
			int count = levelList.Count;
			
			// Entries keep the input order, and GetLevelData maps level n to index n-1, so the
			// list order fixes the level numbers.
			levelData = new GravitySimpleLevelData[count];
			GravityLevelData item;
			for(int iter = 0 ; iter < levelList.Count ; iter ++)
			{
				item = levelList[iter];
				
				GravitySimpleLevelData simpleLevelData = new GravitySimpleLevelData();
				simpleLevelData.SetupWithLevelData(item);
				
				levelData[iter] = simpleLevelData;
			}
		}
		
		/// <summary>
		/// Setup data after loading data from file
		/// </summary>
		public void SetupAfterLoad ()
		{
			for(int iter = 0 ; iter < levelData.Length ; iter++)
			{
				levelData[iter].Setup();
			}			
		}

		/// <summary>
		/// Debugging purpose.
		/// </summary>
		public void LogContent ()
		{
			for(int iter = 0 ; iter < levelData.Length ; iter++)
			{
				levelData[iter].LogContent();
			}
		}
		
		public GravitySimpleLevelData GetLevelData(int level)
		{
			// Level numbers are 1-based: level 1 returns index 0, while level 0 or any level past
			// the end returns null.
			if(levelData != null && level - 1 < levelData.Length && level - 1 >= 0)
				return levelData[level - 1];
			return null;
		}
	}
}
