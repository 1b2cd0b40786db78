/*
 * Keeps per-level extra-move counts as a list of levelId/count entries and connects them to the
 * PLServices data framework. The model's default is an empty list. The merger combines local and
 * remote by level id, keeping the larger count for each level. The module registers both under
 * "DNCExtraMovesData".
 */
using UnityEngine;
using PLServices.Data;
using System.Collections.Generic;

public class DNCExtraMovesData : IUserData {

	public List<ExtraMoveInventoryData> extraMoveList;

	public void GenerateDefaultData()
	{
		extraMoveList = new List<ExtraMoveInventoryData> ();
	}
}

public class DNCExtraMovesDataModel : DataModelAbstract<DNCExtraMovesData> {
	public override void GenerateDefaultData ()
	{
		Data = new DNCExtraMovesData ();
		Data.GenerateDefaultData ();
	}
}

public class DNCExtraMovesDataMerger : DataMergerAbstract<DNCExtraMovesData> {
	protected override DNCExtraMovesData ProcessMerge (DNCExtraMovesData localValue, DNCExtraMovesData remoteValue)
	{
		// A null side makes the other side the result unchanged.
		if (localValue == null) {
			return remoteValue;
		}
		
		if (remoteValue == null) {
			return localValue;
		}
		
		// for inventory
		
		Dictionary<int, int> extraMoves = new Dictionary<int, int>();
		// Keys are levelIds. A level that is repeated in the local list makes Add throw.
		for (int i = 0; i < localValue.extraMoveList.Count; i++) {
			extraMoves.Add(localValue.extraMoveList[i].levelId, localValue.extraMoveList[i].count);
		}
		
		// For example, local level 4 with 2 moves and remote level 4 with 1 move plus level 7 with
		// 3 moves give level 4=2 and level 7=3.
		for (int i = 0; i < remoteValue.extraMoveList.Count; i++) {
			if (extraMoves.ContainsKey(remoteValue.extraMoveList[i].levelId)) {
				int valueRemote = remoteValue.extraMoveList[i].count;
				int valueLocal = extraMoves[remoteValue.extraMoveList[i].levelId];
				if (valueRemote > valueLocal) {
					extraMoves[remoteValue.extraMoveList[i].levelId] = valueRemote;
				}
			} else {
				extraMoves.Add(remoteValue.extraMoveList[i].levelId, remoteValue.extraMoveList[i].count);
			}
		}
		
		List<ExtraMoveInventoryData> finalExtraMoveList = new List<ExtraMoveInventoryData> ();
		foreach (KeyValuePair<int, int> ig in extraMoves) {
			finalExtraMoveList.Add (new ExtraMoveInventoryData (ig.Key, ig.Value));
		}
		
		// The rebuilt list replaces the remote list, and the remote object is returned as the
		// merged value.
		remoteValue.extraMoveList = finalExtraMoveList;
		
		return remoteValue;
	}
}

public class DNCExtraMovesDataModule : DataModuleAbstract<DNCExtraMovesData> {
	public const string ID = "DNCExtraMovesData";
	
	public DNCExtraMovesDataModule(IDataCenter dataCenter)
		:base (dataCenter, new DNCExtraMovesDataModel(), new DNCExtraMovesDataMerger(), SyncMode.BOTH)
	{}
	
	public override string GetID ()
	{
		return DNCExtraMovesDataModule.ID;
	}
	
	public void SetData(DNCExtraMovesData data) {
		this.Data = data;
		
		Save ();
	}
}
