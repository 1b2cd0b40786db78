using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace GravityCore
{
	/// <summary>
	/// The booster catalogue, stored in Streaming Assets as GCData/BoosterData/boosters.json.
	/// </summary>
	[Serializable]
	[JsonName("GravityBoosterData")]
	public class GravityBoosterData
	{
		private const string STREAM_PATH = "GCData/BoosterData/";
		private const string FILENAME = "boosters.json";

		public BoosterData[] boosters = new BoosterData[0];

		/// <summary>
		/// A missing or empty file gives an empty catalogue.
		/// </summary>
		public static GravityBoosterData LoadData()
		{
			string json = FileManager.LoadAppFile(STREAM_PATH + FILENAME).Trim();
			GravityBoosterData data = json.Length > 0 ? new JsonReader(json).Deserialize<GravityBoosterData>() : null;
			return data ?? new GravityBoosterData();
		}

		public List<BoosterData> GetBoostersAtPlacement(BoosterPlacementType placement)
		{
			return new List<BoosterData>(Array.FindAll(boosters, b => b.placement == (int)placement));
		}

		/// <summary>
		/// Returns null for an unknown name.
		/// </summary>
		public BoosterData GetData(string boosterName)
		{
			return Array.Find(boosters, b => b.name == boosterName);
		}
	}
}
