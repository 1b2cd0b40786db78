/*
 * Keeps a player's in-game and pre-game booster inventories as name/count lists and connects them
 * to the PLServices data framework. The model creates empty lists as default data. The merger
 * reconciles a local and a remote copy: for each booster name it keeps the higher count, and it
 * keeps names found on only one side. The module ties model and merger together under the key
 * "DNCBoosterData". SetData replaces the held record and saves it.
 */
using UnityEngine;
using PLServices.Data;
using System.Collections.Generic;

public class DNCBoosterData : IUserData {

	public List<BoosterInventoryData> inGameBoosterList;
	public List<BoosterInventoryData> preGameBoosterList;

	/// <summary>
	/// Both lists must be non-null before a merge, because ProcessMerge reads their Count without
	/// checking.
	/// </summary>
	public void GenerateDefaultData()
	{
		inGameBoosterList = new List<BoosterInventoryData> ();
		preGameBoosterList = new List<BoosterInventoryData> ();
	}
}

public class DNCBoosterDataModel : DataModelAbstract<DNCBoosterData> {
	public override void GenerateDefaultData ()
	{
		Data = new DNCBoosterData ();
		Data.GenerateDefaultData ();
	}
}

public class DNCBoosterDataMerger : DataMergerAbstract<DNCBoosterData> {
	protected override DNCBoosterData ProcessMerge (DNCBoosterData localValue, DNCBoosterData remoteValue)
	{
		// If one side is null, the other is returned as is; if both are null, the result is null.
		if (localValue == null) {
			return remoteValue;
		}

		if (remoteValue == null) {
			return localValue;
		}
		
		// for in-game boosters
		Dictionary<string, int> inGameBooster = new Dictionary<string, int>();
		// Fills the map from the local list first. A name that appears twice in the local list
		// makes Dictionary.Add throw.
		for (int i = 0; i < localValue.inGameBoosterList.Count; i++) {
			inGameBooster.Add(localValue.inGameBoosterList[i].name, localValue.inGameBoosterList[i].count);
		}

		// A remote entry raises a name's count only when it is larger, or adds a name that local
		// lacks. For example, local A=3 and remote A=5, B=1 give A=5, B=1, while remote A=2 leaves
		// A=3.
		for (int i = 0; i < remoteValue.inGameBoosterList.Count; i++) {
			if (inGameBooster.ContainsKey(remoteValue.inGameBoosterList[i].name)) {
				int valueRemote = remoteValue.inGameBoosterList[i].count;
				int valueLocal = inGameBooster[remoteValue.inGameBoosterList[i].name];
				if (valueRemote > valueLocal) {
					inGameBooster[remoteValue.inGameBoosterList[i].name] = valueRemote;
				}
			} else {
				inGameBooster.Add(remoteValue.inGameBoosterList[i].name, remoteValue.inGameBoosterList[i].count);
			}
		}

		// Builds the result from new entry objects instead of reusing either side's entries.
		List<BoosterInventoryData> finalInGameBoosterList = new List<BoosterInventoryData> ();
		foreach (KeyValuePair<string, int> ig in inGameBooster) {
			finalInGameBoosterList.Add (new BoosterInventoryData (ig.Key, ig.Value));
		}

		// The remote object is changed in place and becomes the merge result; localValue is not
		// modified.
		remoteValue.inGameBoosterList = finalInGameBoosterList;

		// for pre-game boosters
		Dictionary<string, int> preGameBooster = new Dictionary<string, int>();
		// The pre-game list gets the same keep-the-higher-count merge, done separately from the
		// in-game list.
		for (int i = 0; i < localValue.preGameBoosterList.Count; i++) {
			preGameBooster.Add(localValue.preGameBoosterList[i].name, localValue.preGameBoosterList[i].count);
		}
		
		for (int i = 0; i < remoteValue.preGameBoosterList.Count; i++) {
			if (preGameBooster.ContainsKey(remoteValue.preGameBoosterList[i].name)) {
				int valueRemote = remoteValue.preGameBoosterList[i].count;
				int valueLocal = preGameBooster[remoteValue.preGameBoosterList[i].name];
				if (valueRemote > valueLocal) {
					preGameBooster[remoteValue.preGameBoosterList[i].name] = valueRemote;
				}
			} else {
				preGameBooster.Add(remoteValue.preGameBoosterList[i].name, remoteValue.preGameBoosterList[i].count);
			}
		}
		
		List<BoosterInventoryData> finalPreGameBoosterList = new List<BoosterInventoryData> ();
		foreach (KeyValuePair<string, int> ri in preGameBooster) {
			finalPreGameBoosterList.Add (new BoosterInventoryData (ri.Key, ri.Value));
		}
		
		remoteValue.preGameBoosterList = finalPreGameBoosterList;
		return remoteValue;
	}
}

public class DNCBoosterDataModule : DataModuleAbstract<DNCBoosterData> {
	public const string ID = "DNCBoosterData";
	public DNCBoosterDataModule(IDataCenter dataCenter)
		:base (dataCenter, new DNCBoosterDataModel(), new DNCBoosterDataMerger(), SyncMode.BOTH)
	{}
	
	public override string GetID ()
	{
		return DNCBoosterDataModule.ID;
	}
	
	/// <summary>
	/// Save() is called after the assignment, so it runs with the new Data.
	/// </summary>
	public void SetData(DNCBoosterData data) {
		this.Data = data;
		
		Save ();
	}
}
