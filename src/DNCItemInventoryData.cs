/*
 * Keeps two item counters, torches and extra hearts, and connects them to the PLServices data
 * framework. Both counters start at zero by default. The merger keeps the larger value of each
 * counter, and the module registers the data under "DNCItemInventoryData".
 */
using UnityEngine;
using PLServices.Data;

public class DNCItemInventoryData : IUserData
{
	public int torchCount;
	public int extraHeartCount;

	public void GenerateDefaultData()
	{
		torchCount = 0;
		extraHeartCount = 0;
	}
}

public class DNCItemInventoryDataModel : DataModelAbstract<DNCItemInventoryData>
{
	public override void GenerateDefaultData ()
	{
		Data = new DNCItemInventoryData ();
		Data.GenerateDefaultData ();
	}
}

public class DNCItemInventoryDataMerger : DataMergerAbstract<DNCItemInventoryData>
{
	protected override DNCItemInventoryData ProcessMerge (DNCItemInventoryData localValue, DNCItemInventoryData remoteValue)
	{
		// When one side is null, the other side is returned unchanged.
		if (localValue == null) {
			return remoteValue;
		}
		
		if (remoteValue == null) {
			return localValue;
		}

		// torch count
		int remoteTorchCount = remoteValue.torchCount;
		int localTorchCount = localValue.torchCount;
		// Each counter takes the larger value, written into the remote object. For example, local
		// 4 torches and remote 2 give 4.
		if (localTorchCount > remoteTorchCount) {
			remoteValue.torchCount = localTorchCount;
		}

		// extra heart count
		int remoteExtraHeart = remoteValue.extraHeartCount;
		int localExtraHeart = localValue.extraHeartCount;
		if (localExtraHeart > remoteExtraHeart) {
			remoteValue.extraHeartCount = localExtraHeart;
		}

		return remoteValue;
	}
}

public class DNCItemInventoryDataModule : DataModuleAbstract<DNCItemInventoryData>
{
	public const string ID = "DNCItemInventoryData";
	
	public DNCItemInventoryDataModule(IDataCenter dataCenter)
		: base(dataCenter, new DNCItemInventoryDataModel(), new DNCItemInventoryDataMerger(), SyncMode.BOTH)
	{
		
	}
	
	public override string GetID ()
	{
		return DNCItemInventoryDataModule.ID;
	}
	
	#region Client Functions
	
	public void SetData(DNCItemInventoryData data) {
		this.Data = data;
		
		Save();
	}
	
	#endregion
}
