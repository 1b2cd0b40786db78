/*
 * Keeps one lazily created handler that owns five data modules (boosters, extra moves, level
 * stars, quests, item inventory), all built on the IDataCenter service fetched once in the private
 * constructor. Public methods read or change a module's Data object in place and then call Save on
 * that module, so each change is stored as it happens. Entries are found by name, level id or
 * quest id with a linear search; a missing entry logs a warning or error and yields 0, null or
 * false. Setting level stars also recomputes the stored star total from LevelProgressionManager's
 * unlocked level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PLServices;
using PLServices.Data;
using UnityEngine;

public class DNCPlayerDataHandler
{
	/// <summary>
	/// Chooses which of the booster data's two lists a booster call reads and writes.
	/// </summary>
	public enum BoosterType
	{
		PreGameBooster,
		InGameBooster
	}

	/// <summary>
	/// Chooses the main or side quest list; AddQuest sends any value other than MainQuest to the
	/// side list.
	/// </summary>
	public enum QuestType
	{
		MainQuest,
		SideQuest
	}

	private DNCBoosterDataModule boosterDataModule;
	private DNCExtraMovesDataModule extraMovesDataModule;
	private DNCLevelStarDataModule levelStarDataModule;
	private DNCQuestDataModule questDataModule;
	private DNCItemInventoryDataModule itemInventoryModule;

	/// <summary>
	/// Fetched once in the constructor and passed to all five modules, so they share one data
	/// center.
	/// </summary>
	private PLServices.Data.IDataCenter dataCenter;

	/// <summary>
	/// Private, so Instance is the only way to build the handler; dataCenter must be set first
	/// because each module constructor takes it.
	/// </summary>
	private DNCPlayerDataHandler()
	{
		dataCenter = Services.GetService<IDataCenter>();

		boosterDataModule = new DNCBoosterDataModule(dataCenter);
		extraMovesDataModule = new DNCExtraMovesDataModule(dataCenter);
		levelStarDataModule = new DNCLevelStarDataModule(dataCenter);
		questDataModule = new DNCQuestDataModule(dataCenter);
		itemInventoryModule = new DNCItemInventoryDataModule(dataCenter);
	}

	private static DNCPlayerDataHandler instance = null;

	/// <summary>
	/// The first access builds the handler and its modules; every later access returns that same
	/// object.
	/// </summary>
	public static DNCPlayerDataHandler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DNCPlayerDataHandler();
			}
			return instance;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Gives each module new default data (empty lists) and saves each one, so the
	/// stored copies match the reset state.
	/// </summary>
	public void ResetPlayerData()
	{
		// Each module gets a fresh Data object, so any list a caller got earlier from a getter is
		// no longer the module's list.
		boosterDataModule.Data = new DNCBoosterData();
		boosterDataModule.Data.GenerateDefaultData();
		extraMovesDataModule.Data = new DNCExtraMovesData();
		extraMovesDataModule.Data.GenerateDefaultData();
		levelStarDataModule.Data = new DNCLevelStarData();
		levelStarDataModule.Data.GenerateDefaultData();
		questDataModule.Data = new DNCQuestData();
		questDataModule.Data.GenerateDefaultData();
		itemInventoryModule.Data = new DNCItemInventoryData();
		itemInventoryModule.Data.GenerateDefaultData();

		Save<DNCBoosterData>(boosterDataModule);
		Save<DNCExtraMovesData>(extraMovesDataModule);
		Save<DNCLevelStarData>(levelStarDataModule);
		Save<DNCQuestData>(questDataModule);
		Save<DNCItemInventoryData>(itemInventoryModule);
	}

	/// <summary>
	/// Calls the module's own Save; every mutating method here routes through it.
	/// </summary>
	public void Save<T>(DataModuleAbstract<T> dataModule)
	where T : new()
	{
		dataModule.Save();
	}

	/// <summary>
	/// Asks the module to reload its Data.
	/// </summary>
	public void Load<T>(DataModuleAbstract<T> dataModule)
	where T : new()
	{
		dataModule.Load();
	}

	#region Booster

	/// <summary>
	/// Returns the module's own list, not a copy, so changes made by a caller go into the data but
	/// are not saved until a later Save.
	/// </summary>
	public List<BoosterInventoryData> GetAllBoosterData(BoosterType type)
	{
		if (type == BoosterType.InGameBooster)
		{
			return boosterDataModule.Data.inGameBoosterList;
		}
		else
		{
			return boosterDataModule.Data.preGameBoosterList;
		}
	}

	/// <summary>
	/// Adds count to the entry whose name matches exactly, or appends a new entry. For example, an
	/// existing "A" with 2 plus 3 becomes 5. A negative count is added as given and lowers the
	/// total.
	/// </summary>
	public void AddBoosterData(string name, int count, BoosterType type)
	{
		List<BoosterInventoryData> list = GetAllBoosterData(type);
		BoosterInventoryData boosterInventoryData = list.Find(
			delegate (BoosterInventoryData booster)
			{
				return booster.name == name;
			}
		);
		if (boosterInventoryData != null)
		{
			list[list.IndexOf(boosterInventoryData)].count = list[list.IndexOf(boosterInventoryData)].count + count;
		}
		else
		{
			list.Add(new BoosterInventoryData(name, count));
		}

		// The list came from GetAllBoosterData and so is already the module's list; this
		// assignment stores the same reference back.
		if (type == BoosterType.InGameBooster)
		{
			boosterDataModule.Data.inGameBoosterList = list;
		}
		else
		{
			boosterDataModule.Data.preGameBoosterList = list;
		}

		Save<DNCBoosterData>(boosterDataModule);
	}

	/// <summary>
	/// Subtracts only when the stored count is above 0, and does not stop at zero: 1 minus 3 gives
	/// -2, after which further deductions do nothing. A missing name logs a warning, but the module
	/// is still saved.
	/// </summary>
	public void DeductBoosterData(string name, int count, BoosterType type)
	{
		List<BoosterInventoryData> list = GetAllBoosterData(type);

		BoosterInventoryData boosterInventoryData = list.Find(
			delegate (BoosterInventoryData booster)
			{
				return booster.name == name;
			}
		);

		if (boosterInventoryData != null)
		{
			int index = list.IndexOf(boosterInventoryData);
			if(list[index].count > 0)
			{
				list[index].count = list[index].count - count;
			}
		}
		else
		{
			Debug.LogWarning("Cannot deduct from BoosterData " + name + " since it doesn't exist from the list");
		}

		if (type == BoosterType.InGameBooster)
		{
			boosterDataModule.Data.inGameBoosterList = list;
		}
		else
		{
			boosterDataModule.Data.preGameBoosterList = list;
		}

		Save<DNCBoosterData>(boosterDataModule);
	}

	/// <summary>
	/// Returns 0 both for a missing booster, which also logs a warning, and for one whose stored
	/// count is 0.
	/// </summary>
	public int GetBoosterCount(string boosterName, BoosterType type)
	{
		BoosterInventoryData booster = GetAllBoosterData(type).Find(
			delegate(BoosterInventoryData m) {
				return m.name == boosterName;
			}
		);
		if (booster != null)
		{
			return booster.count;
		}

		UnityEngine.Debug.LogWarning("Booster:" + boosterName + " not found!");
		return 0;
	}
	#endregion

	#region ExtraMoves

	/// <summary>
	/// Returns the module's own list, so changes a caller makes are not saved until a later Save.
	/// </summary>
	public List<ExtraMoveInventoryData> GetAllExtraMovesData()
	{
		return extraMovesDataModule.Data.extraMoveList;
	}

	/// <summary>
	/// Same add-or-append rule as boosters, keyed by level id.
	/// </summary>
	public void AddExtraMoveToLevel(int levelId, int count)
	{
		List<ExtraMoveInventoryData> list = GetAllExtraMovesData();
		ExtraMoveInventoryData extraMoveInventoryData = list.Find(
			delegate(ExtraMoveInventoryData m) {
				return m.levelId == levelId;
			}
		);

		if(extraMoveInventoryData != null)
		{
			list[list.IndexOf(extraMoveInventoryData)].count = list[list.IndexOf(extraMoveInventoryData)].count + count;
		}
		else
		{
			list.Add(new ExtraMoveInventoryData(levelId, count));
		}

		extraMovesDataModule.Data.extraMoveList = list;

		Save<DNCExtraMovesData>(extraMovesDataModule);
	}

	/// <summary>
	/// Same rule as DeductBoosterData: it subtracts only from a count above 0, so the result can go
	/// negative, and it saves even when the level has no entry.
	/// </summary>
	public void DeductExtraMoveToLevel(int levelId, int count)
	{
		List<ExtraMoveInventoryData> list = GetAllExtraMovesData();
		ExtraMoveInventoryData extraMoveInventoryData = list.Find(
			delegate(ExtraMoveInventoryData m) {
				return m.levelId == levelId;
			}
		);

		if (extraMoveInventoryData != null)
		{
			int index = list.IndexOf(extraMoveInventoryData);
			if(list[index].count > 0)
			{
				list[index].count = list[index].count - count;
			}
		}
		else
		{
			Debug.LogWarning("Cannot deduct from ExtraMovesData level " + levelId + " since it doesn't exist from the list");
		}

		extraMovesDataModule.Data.extraMoveList = list;

		Save<DNCExtraMovesData>(extraMovesDataModule);
	}

	/// <summary>
	/// Returns 0 with a warning when the level has no entry.
	/// </summary>
	public int GetExtraMoveCount(int levelId)
	{
		ExtraMoveInventoryData extraMove = extraMovesDataModule.Data.extraMoveList.Find(
			delegate (ExtraMoveInventoryData m) {
				return m.levelId == levelId;
			}
		);
		if (extraMove != null)
		{
			return extraMove.count;
		}

		UnityEngine.Debug.LogWarning("ExtraMovesData not found!");
		return 0;
	}
	#endregion

	#region LevelStar

	/// <summary>
	/// Sums the star counts of every record whose levelId is at or below the cutoff. For example,
	/// records 1:3, 2:2 and 5:1 with a cutoff of 2 give 5. It does not save; the caller saves
	/// afterwards.
	/// </summary>
	private void UpdateTotalStarEarned()
	{
		int lastLevelUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel();

		// The last unlocked level goes through ChapterGatePrevLevel, and its result is the cutoff.
		lastLevelUnlocked = LevelProgressionManager.Instance.ChapterGatePrevLevel(lastLevelUnlocked);

		List<LevelStarInventoryData> list = GetAllLevelStarData();

		List<LevelStarInventoryData> starList = list.FindAll(
			delegate (LevelStarInventoryData data)
			{
				return data.levelId <= lastLevelUnlocked;
			}
		);

		int totalStarEarned = starList.Sum(starCount => starCount.count);

		levelStarDataModule.Data.totalStarEarned = totalStarEarned;
	}

	/// <summary>
	/// Returns the stored total, which in this class is recomputed only inside SetStarToLevel.
	/// </summary>
	public int GetTotalStarEarned()
	{
		return levelStarDataModule.Data.totalStarEarned;
	}

	public List<LevelStarInventoryData> GetAllLevelStarData()
	{
		return levelStarDataModule.Data.levelStarList;
	}

	/// <summary>
	/// Keeps the best result per level: with 2 stored, setting 3 stores 3, while setting 1 or 2
	/// leaves 2. A level with no record gets a new one with the given count.
	/// </summary>
	public void SetStarToLevel(int levelId, int count)
	{
		List<LevelStarInventoryData> list = GetAllLevelStarData();
		LevelStarInventoryData levelStarInventoryData = list.Find(
			delegate (LevelStarInventoryData m)
			{
				return m.levelId == levelId;
			}
		);

		if (levelStarInventoryData != null) // record exist
		{
			int id = list.IndexOf(levelStarInventoryData);
			int currentCount = list[id].count;

			if (currentCount < count) // only update if value is greater than current value
			{
				list[id].count = count;
			}
		}
		else
		{
			list.Add(new LevelStarInventoryData(levelId, count));
		}
		// Runs after the list changes, so the new count is in the total, and before Save, so the
		// saved data holds the updated total.
		UpdateTotalStarEarned();
		levelStarDataModule.Data.levelStarList = list;

		Save<DNCLevelStarData>(levelStarDataModule);
	}

	/// <summary>
	/// Returns 0 with a warning when the level has no record.
	/// </summary>
	public int GetLevelStar(int levelId)
	{
		LevelStarInventoryData levelStarInventoryData = GetLevelStarData(levelId);

		if (levelStarInventoryData != null)
		{
			return levelStarInventoryData.count;
		}

		UnityEngine.Debug.LogWarning("LevelStarData not found!");

		return 0;
	}

	/// <summary>
	/// Returns null when the level has no record.
	/// </summary>
	public LevelStarInventoryData GetLevelStarData(int levelId)
	{
		LevelStarInventoryData levelStarInventoryData = levelStarDataModule.Data.levelStarList.Find(
			delegate (LevelStarInventoryData m) {
				return m.levelId == levelId;
			}
		);

		if (levelStarInventoryData != null)
		{
			return levelStarInventoryData;
		}
		return null;
	}

	#endregion

	#region Item

	/// <summary>
	/// Torch and extra-heart counts are plain integers; Add and Deduct read the value, change it
	/// and write it back through the setter, which saves.
	/// </summary>
	public int GetTorchValue()
	{
		return itemInventoryModule.Data.torchCount;
	}

	public void SetTorchValue(int value)
	{
		itemInventoryModule.Data.torchCount = value;
		Save<DNCItemInventoryData>(itemInventoryModule);
	}

	public void AddTorchValue(int value)
	{
		int val = GetTorchValue();
		val = val + value;
		SetTorchValue(val);
	}

	/// <summary>
	/// No lower bound: with 2 torches, deducting 5 stores -3.
	/// </summary>
	public void DeductTorchValue(int value)
	{
		int val = GetTorchValue();
		val = val - value;
		SetTorchValue(val);
	}

	public int GetExtraHeartValue()
	{
		return itemInventoryModule.Data.extraHeartCount;
	}

	public void SetExtraHeartValue(int value)
	{
		itemInventoryModule.Data.extraHeartCount = value;
		Save<DNCItemInventoryData>(itemInventoryModule);
	}

	public void AddExtraHeartValue(int value)
	{
		int val = GetExtraHeartValue();
		val = val + value;
		SetExtraHeartValue(val);
	}

	/// <summary>
	/// Like the torch deduct, the result can go below zero.
	/// </summary>
	public void DeductExtraHeartValue(int value)
	{
		int val = GetExtraHeartValue();
		val = val - value;
		SetExtraHeartValue(val);
	}
	#endregion

	#region Quest Data

	/// <summary>
	/// Both quest getters return the module's own lists, not copies.
	/// </summary>
	public List<QuestInventoryData> GetMainQuestList()
	{
		return questDataModule.Data.mainQuestList;
	}

	public List<QuestInventoryData> GetSideQuestList()
	{
		return questDataModule.Data.sideQuestList;
	}

	/// <summary>
	/// Returns the stored active-quest object itself, so changes a caller makes reach the data but
	/// are not saved.
	/// </summary>
	public ActiveQuestInventoryData GetActiveQuest()
	{
		return questDataModule.Data.activeQuestData;
	}

	/// <summary>
	/// Returns null when no main quest has this id.
	/// </summary>
	public QuestInventoryData GetMainQuestByQuestId(string questId)
	{
		QuestInventoryData mainQuestInventoryData = questDataModule.Data.mainQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
		);

		if (mainQuestInventoryData != null)
		{
			return mainQuestInventoryData;
		}
		return null;
	}

	/// <summary>
	/// Returns null when no side quest has this id.
	/// </summary>
	public QuestInventoryData GetSideQuestByQuestId(string questId)
	{
		QuestInventoryData sideQuestInventoryData = questDataModule.Data.sideQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
		);

		if (sideQuestInventoryData != null)
		{
			return sideQuestInventoryData;
		}
		return null;
	}

	public bool IsMainQuestExist(string questId)
	{
		return questDataModule.Data.mainQuestList.Exists(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
		);
	}

	public bool IsSideQuestExist(string questId)
	{
		return questDataModule.Data.sideQuestList.Exists(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
		);
	}

	/// <summary>
	/// A new quest starts with progress 0 and unclaimed. A duplicate id logs an error and adds
	/// nothing, yet the module is still saved.
	/// </summary>
	public void AddQuest(string questId, QuestType questType)
	{
		if (questType == QuestType.MainQuest)
		{
			if (!IsMainQuestExist(questId))
			{
				questDataModule.Data.mainQuestList.Add(new QuestInventoryData(questId, 0, false));
			}
			else
			{
				Debug.LogError("MainQuestId:" + questId + " already exist!");
			}
		}
		else //SideQuest
		{
			if (!IsSideQuestExist(questId))
			{
				questDataModule.Data.sideQuestList.Add(new QuestInventoryData(questId, 0, false));
			}
			else
			{
				Debug.LogError("SideQuestId:" + questId + " already exist!");
			}
		}
		Save<DNCQuestData>(questDataModule);
	}

	/// <summary>
	/// A missing id logs an error and returns before saving. Otherwise the first entry with the id
	/// is removed.
	/// </summary>
	public void RemoveQuest(string questId, QuestType questType)
	{
		if(questType == QuestType.MainQuest)
		{
			if (!IsMainQuestExist(questId))
			{
				Debug.LogError("Can't delete MainQuestId:" + questId + " since its not present to mainQuestList!");
				return;
			}

			QuestInventoryData mainQuestInventoryData = questDataModule.Data.mainQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			questDataModule.Data.mainQuestList.Remove(mainQuestInventoryData);
		}
		else if (questType == QuestType.SideQuest)
		{
			if (!IsSideQuestExist(questId))
			{
				Debug.LogError("Can't delete SideQuestId:" + questId + " since its not present to sideQuestList!");
				return;
			}

			QuestInventoryData sideQuestInventoryData = questDataModule.Data.sideQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			questDataModule.Data.sideQuestList.Remove(sideQuestInventoryData);
		}

		Save<DNCQuestData>(questDataModule);
	}

	/// <summary>
	/// isClaimed defaults to true; pass false to clear the flag. A missing id returns without
	/// saving.
	/// </summary>
	public void FlagQuestRewardClaimed(string questId, QuestType questType, bool isClaimed = true)
	{
		if(questType == QuestType.MainQuest)
		{
			if (!IsMainQuestExist(questId))
			{
				Debug.LogError("Can't flag MainQuestId:" + questId + " as claimed since doesn't exist!");
				return;
			}

			QuestInventoryData mainQuestInventoryData = questDataModule.Data.mainQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			mainQuestInventoryData.isClaimed = isClaimed;
		}
		else if (questType == QuestType.SideQuest)
		{
			if (!IsSideQuestExist(questId))
			{
				Debug.LogError("Can't flag SideQuestId:" + questId + " as claimed since  doesn't exist!");
				return;
			}

			QuestInventoryData sideQuestInventoryData = questDataModule.Data.sideQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			sideQuestInventoryData.isClaimed = isClaimed;
		}

		Save<DNCQuestData>(questDataModule);
	}

	/// <summary>
	/// Returns false for an unknown id as well as for an unclaimed quest.
	/// </summary>
	public bool IsQuestClaimed(string questId, QuestType questType)
	{
		if(questType == QuestType.MainQuest)
		{
			QuestInventoryData mainQuestInventoryData = questDataModule.Data.mainQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			if(mainQuestInventoryData != null && mainQuestInventoryData.isClaimed)
			{
				return true;
			}
		}
		else if (questType == QuestType.SideQuest)
		{
			QuestInventoryData sideQuestInventoryData = questDataModule.Data.sideQuestList.Find(
				delegate (QuestInventoryData q) {
					return q.questId == questId;
				}
			);

			if(sideQuestInventoryData != null && sideQuestInventoryData.isClaimed)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Replaces both progress and the claimed flag. Because isClaimed defaults to false, a progress
	/// update that leaves it out clears an earlier claim.
	/// </summary>
	public void UpdateMainQuest(string questId, int questProgress, bool isClaimed = false)
	{
		if (IsMainQuestExist(questId))
		{
			QuestInventoryData mainQuestInventoryData = GetMainQuestByQuestId(questId);
			int index = questDataModule.Data.mainQuestList.IndexOf(mainQuestInventoryData);

			mainQuestInventoryData.questProgress = questProgress;
			mainQuestInventoryData.isClaimed = isClaimed;

			questDataModule.Data.mainQuestList[index] = mainQuestInventoryData;

			Save<DNCQuestData>(questDataModule);
		}
		else
		{
			Debug.LogError("Can't update MainQuestId:" + questId + " since it doesn't exist from the list!");
		}
	}

	/// <summary>
	/// Same rule as UpdateMainQuest, applied to the side list.
	/// </summary>
	public void UpdateSideQuest(string questId, int questProgress, bool isClaimed = false)
	{
		if (IsSideQuestExist(questId))
		{
			QuestInventoryData sideQuestInventoryData = GetSideQuestByQuestId(questId);
			int index = questDataModule.Data.sideQuestList.IndexOf(sideQuestInventoryData);

			sideQuestInventoryData.questProgress = questProgress;
			sideQuestInventoryData.isClaimed = isClaimed;

			questDataModule.Data.sideQuestList[index] = sideQuestInventoryData;

			Save<DNCQuestData>(questDataModule);
		}
		else
		{
			Debug.LogError("Can't update SideQuestId:" + questId + " since it doesn't exist from the list!");
		}
	}

	/// <summary>
	/// There is a single active main quest id, so this replaces any earlier one.
	/// </summary>
	public void AddMainQuestToActiveQuest(string questId)
	{
		if (!IsMainQuestExist(questId))
		{
			Debug.LogError("Cannot set MainQuestId:" + questId + "to active main quest since it doesn't exist from the MainQuestList!");
			return;
		}

		questDataModule.Data.activeQuestData.mainQuestId = questId;

		Save<DNCQuestData>(questDataModule);
	}

	/// <summary>
	/// Adds the id to the active side quests only if the quest exists and is not already active, so
	/// the active array holds no duplicates.
	/// </summary>
	public void AddSideQuestToActiveQuest(string questId)
	{
		if (!IsSideQuestExist(questId))
		{
			Debug.LogError("Cannot set SideQuestId:" + questId + "to active side quest list since it doesn't exist from the SideQuestList!");
			return;
		}

		if (IsSideQuestActive(questId))
		{
			Debug.LogError("SideQuestId:" + questId + " is already in the active list!");
			return;
		}

		// The array is turned into a list, the id is added, and the list is turned back into an
		// array, because an array cannot grow.
		List<string> sideQuestIds = questDataModule.Data.activeQuestData.sideQuestIds.ToList(); ;
		sideQuestIds.Add(questId);

		questDataModule.Data.activeQuestData.sideQuestIds = sideQuestIds.ToArray();

		Save<DNCQuestData>(questDataModule);
	}

	/// <summary>
	/// Contains here is the LINQ extension over the sideQuestIds array.
	/// </summary>
	public bool IsSideQuestActive(string questId)
	{
		return questDataModule.Data.activeQuestData.sideQuestIds.Contains(questId);
	}

	#endregion
}
