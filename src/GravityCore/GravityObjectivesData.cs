/*
 * Describes one level objective (a type, a numeric target and a list of required cube entries) and
 * stores each objective as its own JSON file under GCData/ObjectivesData. SaveData names the file
 * from the level id and the objective's position. LoadData reads a file by name and substitutes an
 * empty objective when deserialization yields null.
 */
using System;
using JsonFx.Json;

namespace GravityCore
{
	[Serializable]
	[JsonName ("ObjectivesData")]
	public class GravityObjectivesData
	{
		public const string STREAM_PATH = "GCData/ObjectivesData/";
		public static string BASE_PATH = UnityEngine.Application.dataPath + "/StreamingAssets/" + STREAM_PATH;
		public const string FILE_EXT = ".json";
		public const string FILENAME_FORMAT = "objectives_{0}_{1}";
		
		public int type;
		public float target;
		public string id = string.Empty;
		
		public RequireCubesData[] requiredCubes = new RequireCubesData[]{};
		
		public GravityObjectivesData ()
		{
		}
		
		public void SaveData (string baseId, string index)
		{
			JsonWriterSettings jsonWriterSettings = new JsonWriterSettings ();
			jsonWriterSettings.PrettyPrint = true;
			jsonWriterSettings.TypeHintName = "__Type";
			
			// baseId 12 with index 1 gives the id objectives_12_1; the id is overwritten on every
			// save.
			id = string.Format(FILENAME_FORMAT, baseId, index);
			
			JsonWriter jsonWriter = new JsonWriter (BASE_PATH + id + FILE_EXT, jsonWriterSettings);
			jsonWriter.Write (this);
			jsonWriter.TextWriter.Flush ();
			jsonWriter.TextWriter.Close ();
		}
		
		public static void Delete(GravityObjectivesData data)
		{
			System.IO.File.Delete (BASE_PATH + data.id + FILE_EXT);
		}
		
		public static GravityObjectivesData LoadData(string objectiveFileName)
		{
			string json = FileManager.LoadAppFile (STREAM_PATH + objectiveFileName + FILE_EXT);
			json = json.Trim ();
			
			JsonReaderSettings jsonReaderSetting = new JsonReaderSettings ();
			jsonReaderSetting.TypeHintName = "__Type";
			
			JsonReader jsonReader = new JsonReader (json);
			
			
			GravityObjectivesData gravityLevelData = jsonReader.Deserialize < GravityObjectivesData > ();
			if(gravityLevelData == null)
			{
				gravityLevelData = new GravityObjectivesData();	
			}
			
			return gravityLevelData;
		}

		/// <summary>
		/// Fixed type codes: 5 for HasPossibleBoss and 4 for HasCollectibleObjects. These feed the
		/// boss and collectible checks in GravityLevelData.
		/// </summary>
		public bool HasPossibleBoss()
		{
			return type == 5;
		}

		public bool HasCollectibleObjects()
		{
			return type == 4;
		}

		#region Serializable classes

		[Serializable]
		[JsonName ("RequireCubesData")]
		public class RequireCubesData
		{
			public int type;
			public int quantity;
			public bool singleDrop;
			public int movesPerDrop = 4;
		}
		#endregion

	}

}
