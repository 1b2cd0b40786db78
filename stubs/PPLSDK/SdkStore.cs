// Helper of the SDK stand-ins: the SDKs keep their data (wallet, hearts, progress, rewards) in their
// own storage, not in the game's PlayerPrefs; here that is a JSON file per SDK under
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;

internal class SdkStore
{
	private static readonly List<SdkStore> all = new List<SdkStore>();
	private readonly string name;
	private Dictionary<string, string> values;
	private string loadedFrom;

	internal SdkStore(string name)
	{
		this.name = name;
		all.Add(this);
	}

	// EngineHost.Reset stands for a fresh start of the app: what the SDKs hold in memory is dropped
	// (their storage files stay).
#pragma warning disable CA2255
	[ModuleInitializer]
	internal static void HookReset() { EngineHost.OnReset += ResetMemory; }
#pragma warning restore CA2255

	private static void ResetMemory()
	{
		all.ForEach(s => s.values = null);
		SdkRunner.queue.Clear();
		PPLSDK.goldStore = null;
		PPLSDKConfig.inst.HeartSlot = 5;
		PPLSDKConfig.inst.HeartCooldown = 1800;
		GoldStore.StoreAssets = null;
		GoldStore.TestMarketAnswer = PurchaseStatus.CANCELED;
		LevelDataManager.levelDataPack = new List<LevelData>();
		LevelDataManager.adventureData = new AdventureData();
		LevelDataManager.ComingSoonNodeId = 0;
		FriendProgressHandler.instance = null;
		AnalyticsCenter.instance = null;
		AdsEventCenter.instance = null;
		EtceteraAndroid.scheduledNotifications.Clear();
		EtceteraAndroid.nextId = 1;
	}

	private string FilePath { get { return Path.Combine(Application.persistentDataPath ?? string.Empty, name + ".json"); } }

	private Dictionary<string, string> Values
	{
		get
		{
			string path = FilePath;
			if (values == null || loadedFrom != path)
			{
				values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null;
				values = values ?? new Dictionary<string, string>();
				loadedFrom = path;
			}
			return values;
		}
	}

	internal string Get(string key, string defaultValue = null)
	{
		string v;
		return Values.TryGetValue(key, out v) ? v : defaultValue;
	}

	internal int GetInt(string key, int defaultValue = 0)
	{
		int v;
		return int.TryParse(Get(key), out v) ? v : defaultValue;
	}

	internal T GetObject<T>(string key) where T : class
	{
		string s = Get(key);
		return s == null ? null : JsonConvert.DeserializeObject<T>(s);
	}

	internal void Set(string key, object value)
	{
		Values[key] = value as string ?? (value is int ? value.ToString() : JsonConvert.SerializeObject(value));
		Save();
	}

	internal void Delete(string key)
	{
		if (Values.Remove(key))
			Save();
	}

	private void Save()
	{
		string dir = Path.GetDirectoryName(FilePath);
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
	}
}
