/*
 * Keeps lists of main and side quest progress plus the current active-quest selection, and
 * connects them to the PLServices data framework. The model's defaults are empty lists and an
 * empty active selection. The merger combines the two sides by questId, keeping the higher
 * progress. It always takes the active selection from local. The merged result is written into the
 * remote object, and the module registers it under "DNCQuestData".
 */
using System;
using System.Collections.Generic;
using PLServices;
using PLServices.Utilities;
using UnityEngine;
using PLServices.Data;

#region DNC Quest Data
public class DNCQuestData : IUserData
{
	public List<QuestInventoryData> mainQuestList;
	public List<QuestInventoryData> sideQuestList;
	public ActiveQuestInventoryData activeQuestData;

	public DNCQuestData()
	{
	}

	public void GenerateDefaultData()
	{
		mainQuestList = new List<QuestInventoryData>();
		sideQuestList = new List<QuestInventoryData>();
		activeQuestData = new ActiveQuestInventoryData();
	}
}

public class DNCQuestDataModel : DataModelAbstract<DNCQuestData>
{
	public DNCQuestDataModel()
	{
	}

	public override void GenerateDefaultData()
	{
		Data = new DNCQuestData();
		Data.GenerateDefaultData();
	}
}

public class DNCQuestDataMerger : DataMergerAbstract<DNCQuestData>
{
	public DNCQuestDataMerger()
	{
	}

	protected override DNCQuestData ProcessMerge(DNCQuestData localValue, DNCQuestData remoteValue)
	{
		// A null side makes the other side the result unchanged.
		if (localValue == null)
		{
			return remoteValue;
		}

		if (remoteValue == null)
		{
			return localValue;
		}

		// tempList holds the local entry objects themselves, so raising questProgress below also
		// changes entries in localValue.
		List<QuestInventoryData> tempList = new List<QuestInventoryData>();
		for (int i = 0; i < localValue.mainQuestList.Count; i++)
		{
			tempList.Add(localValue.mainQuestList[i]);
		}

		for (int i = 0; i < remoteValue.mainQuestList.Count; i++)
		{
			// The match is by questId equality, and Find returns the first match, so only the
			// first of any repeated local questId is updated.
			QuestInventoryData quest = tempList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == remoteValue.mainQuestList[i].questId;
				}
			);

			if (quest != null)
			{
				int count = remoteValue.mainQuestList[i].questProgress;
                int originalCount = quest.questProgress;

                int index = tempList.IndexOf(quest);

                // Only progress is raised. For example, local progress 2 and remote 5 become 5;
                // the local entry's isClaimed is kept as it is.
                if (count > originalCount)
                {
                    tempList[index].questProgress = count;
                }
			}
			else
			{
				// A quest found only on the remote side is added as the remote object, with its
				// own progress and isClaimed.
				tempList.Add(remoteValue.mainQuestList[i]);
            }
		}

		remoteValue.mainQuestList = tempList;

        tempList = new List<QuestInventoryData>();

        for (int i = 0; i < localValue.sideQuestList.Count; i++)
        {
            tempList.Add(localValue.sideQuestList[i]);
        }

        // Side quests go through the same merge, starting from a new list.
        for (int i = 0; i < remoteValue.sideQuestList.Count; i++)
        {
            QuestInventoryData quest = tempList.Find(
                delegate (QuestInventoryData q) {
                    return q.questId == remoteValue.sideQuestList[i].questId;
                }
            );

            if (quest != null)
            {
                int count = remoteValue.sideQuestList[i].questProgress;
                int originalCount = quest.questProgress;

                int index = tempList.IndexOf(quest);

                if (count > originalCount)
                {
                    tempList[index].questProgress = count;
                }
            }
            else
            {
                tempList.Add(remoteValue.sideQuestList[i]);
            }
        }

        remoteValue.sideQuestList = tempList;

		// The active selection is always copied from local. The sideQuestIds array is then shared
		// by reference between both objects.
		remoteValue.activeQuestData.mainQuestId = localValue.activeQuestData.mainQuestId;
		remoteValue.activeQuestData.sideQuestIds = localValue.activeQuestData.sideQuestIds;

        return remoteValue;
	}
}

public class DNCQuestDataModule : DataModuleAbstract<DNCQuestData>
{
    public const string ID = "DNCQuestData";

	public DNCQuestDataModule(IDataCenter dataCenter) :
    base(dataCenter, 
	     new DNCQuestDataModel(), new DNCQuestDataMerger(),
	     SyncMode.BOTH, null)
	{
	}

    public override string GetID()
    {
        return ID;
    }

    public void SetData(DNCQuestData data)
    {
        Data = data;
        Save();
    }
}
#endregion
