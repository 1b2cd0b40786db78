/*
 * Keeps a star count for each level plus a running total of stars, and connects them to the
 * PLServices data framework. By default the list is empty and the total is zero. The merger keeps
 * the higher star count for each levelId and, separately, the higher total. The module registers
 * the data under "DNCLevelStarData".
 */
using UnityEngine;
using PLServices.Data;
using System.Collections.Generic;

public class DNCLevelStarData : IUserData {
	
	public List<LevelStarInventoryData> levelStarList;
	public int totalStarEarned;
	
	public void GenerateDefaultData()
	{
		levelStarList = new List<LevelStarInventoryData> ();
		totalStarEarned = 0;
	}
}

public class DNCLevelStarDataModel : DataModelAbstract<DNCLevelStarData> {
	public override void GenerateDefaultData ()
	{
		Data = new DNCLevelStarData ();
		Data.GenerateDefaultData ();
	}
}

public class DNCLevelStarDataMerger : DataMergerAbstract<DNCLevelStarData> {
	protected override DNCLevelStarData ProcessMerge (DNCLevelStarData localValue, DNCLevelStarData remoteValue)
	{
		if (localValue == null) {
			return remoteValue;
		}
		
		if (remoteValue == null) {
			return localValue;
		}
		
		// for inventory
		Dictionary<int, int> levelStarData = new Dictionary<int, int>();
		// Fills the map from the local list. A repeated levelId in the local list makes Add throw.
		for (int i = 0; i < localValue.levelStarList.Count; i++) {
			levelStarData.Add(localValue.levelStarList[i].levelId, localValue.levelStarList[i].count);
		}
		
		// For example, local level 1=2 stars and remote level 1=3, level 2=1 give level 1=3 and
		// level 2=1.
		for (int i = 0; i < remoteValue.levelStarList.Count; i++) {
			if (levelStarData.ContainsKey(remoteValue.levelStarList[i].levelId)) {
				int valueRemote = remoteValue.levelStarList[i].count;
				int valueLocal = levelStarData[remoteValue.levelStarList[i].levelId];
				if (valueRemote > valueLocal) {
					levelStarData[remoteValue.levelStarList[i].levelId] = valueRemote;
				}
			} else {
				levelStarData.Add(remoteValue.levelStarList[i].levelId, remoteValue.levelStarList[i].count);
			}
		}
		
		List<LevelStarInventoryData> finalLevelStarList = new List<LevelStarInventoryData> ();
		foreach (KeyValuePair<int, int> levelStar in levelStarData) {
			finalLevelStarList.Add (new LevelStarInventoryData (levelStar.Key, levelStar.Value));
		}
		
		remoteValue.levelStarList = finalLevelStarList;
		
		// The total is taken as the larger of the two stored totals. It is not recomputed from the
		// merged per-level list.
		int remoteTotalStar = remoteValue.totalStarEarned;
		int localTotalStar = localValue.totalStarEarned;
		if (localTotalStar > remoteTotalStar) {
			remoteValue.totalStarEarned = localTotalStar;
		}
		
		return remoteValue;
	}
}

public class DNCLevelStarDataModule : DataModuleAbstract<DNCLevelStarData> {
	public const string ID = "DNCLevelStarData";
	
	public DNCLevelStarDataModule(IDataCenter dataCenter)
		:base (dataCenter, new DNCLevelStarDataModel(), new DNCLevelStarDataMerger(), SyncMode.BOTH)
	{}
	
	public override string GetID ()
	{
		return DNCLevelStarDataModule.ID;
	}
	
	public void SetData(DNCLevelStarData data) {
		this.Data = data;
		
		Save ();
	}
}
