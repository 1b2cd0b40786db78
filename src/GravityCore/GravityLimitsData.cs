/*
 * Holds a level's limit entries, each a type and a value, and stores them as one JSON file under
 * GCData/LimitsData. SaveData names the file limits_{baseId} and records that name as id. LoadData
 * reads a file by that name and returns an empty instance when deserialization yields null. Delete
 * removes the file for the current id.
 */
using System;
using JsonFx.Json;

namespace GravityCore
{
	[Serializable]
	[JsonName ("LimitsData")]
	public class GravityLimitsData
	{
		public const string STREAM_PATH = "GCData/LimitsData/";
		public static string BASE_PATH = UnityEngine.Application.dataPath + "/StreamingAssets/" + STREAM_PATH;
		public const string FILE_EXT = ".json";
		public const string FILENAME_FORMAT = "limits_{0}";
		
		public string id = string.Empty;
		
		public LimitData[] limitData = new LimitData[]{};
		
		public GravityLimitsData ()
		{
		}
		
		public void SaveData (string baseId)
		{
			JsonWriterSettings jsonWriterSettings = new JsonWriterSettings ();
			jsonWriterSettings.PrettyPrint = true;
			jsonWriterSettings.TypeHintName = "__Type";
			
			// For baseId 7, the id becomes limits_7 and the file is written to BASE_PATH plus
			// limits_7.json; the id is overwritten on every save.
			id = string.Format(FILENAME_FORMAT, baseId);
			
			JsonWriter jsonWriter = new JsonWriter (BASE_PATH + id + FILE_EXT, jsonWriterSettings);
			jsonWriter.Write (this);
			jsonWriter.TextWriter.Flush ();
			jsonWriter.TextWriter.Close ();
		}
		
		public static GravityLimitsData LoadData(string limitsFileName)
		{
			// Unlike the obstacle loader, this does not check for an empty name before reading.
			string json = FileManager.LoadAppFile (STREAM_PATH + limitsFileName + FILE_EXT);
			json = json.Trim ();
			
			JsonReaderSettings jsonReaderSetting = new JsonReaderSettings ();
			jsonReaderSetting.TypeHintName = "__Type";
			
			JsonReader jsonReader = new JsonReader (json);
			
			
			GravityLimitsData gravityLevelData = jsonReader.Deserialize < GravityLimitsData > ();
			if(gravityLevelData == null)
			{
				gravityLevelData = new GravityLimitsData();	
			}
			
			return gravityLevelData;
		}

		public static void Delete(GravityLimitsData data)
		{
			// Deleting uses the absolute StreamingAssets path, while loading goes through
			// FileManager with the relative path.
			System.IO.File.Delete (BASE_PATH + data.id + FILE_EXT);
		}

		#region Serializable classes

		[Serializable]
		[JsonName ("Limit")]
		public class LimitData : ICloneable
		{
			public int limitType;
			public float limitValue;

			public object Clone ()
			{
				return new LimitData () {
					limitType = this.limitType,
					limitValue = this.limitValue
				};
			}
		}
		#endregion

		public GravityLimitsData Clone ()
		{
			// The array is cloned deeply, so each LimitData entry is copied from the source.
			return new GravityLimitsData () {
				id = (string)this.id.Clone (),
				limitData = Array.ConvertAll (this.limitData, l => l == null ? null : (LimitData)l.Clone ())
			};
		}
	}
}
