/*
 * Caches per-level objective flags and target scores for a range of levels and answers objective,
 * score, star and completion queries against that cache. The flags and scores are read once from
 * the level summary when the single shared instance is built. Instance builds levels 1 to
 * MAX_LEVEL_NUM on first access unless Initialize ran first with another range, and Destroy drops
 * the instance so the next access rebuilds it. Detailed objective dictionaries are filled only by
 * PopulateDetailedObjectivesData, so GetObjectivesData returns null for a level until that has
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GravityCore;
using Object = System.Object;


public class LevelDataHolder {

	public const int MAX_LEVEL_NUM = 100;
	
	private struct LevelAttributes // json schema state
	{
		public GravityObjectivesData[] objectivesData;
		public bool  hasDestroyObjective;
		public bool hasCollectObjectsObjective;
		public bool hasCollectCubeObjective;
		public bool hasImpurityObjective;
		public int totalObjectives;
		public int targetScore;
	};

	/// <summary>
	/// Keyed by level number, with exactly one entry for each level from startLevel to endLevel,
	/// filled in the constructor.
	/// </summary>
	private Dictionary<int, LevelAttributes> levelAttributeList;

	/// <summary>
	/// Stays empty until PopulateDetailedObjectivesData runs, and is rebuilt from scratch on each
	/// call.
	/// </summary>
	private Dictionary<int, Dictionary<string, object>> objectiveDataList;


	private GravityLevelSummaryData levelSummary;

	private int startLevel;
	private int endLevel;

	private LevelDataHolder(int startLevel, int endLevel)
	{
		this.startLevel = startLevel;
		this.endLevel = endLevel;
		levelAttributeList = new Dictionary<int, LevelAttributes>();
		objectiveDataList = new Dictionary<int, Dictionary<string, object>>();

		levelSummary = GravityLevelSummaryData.LoadData();
		for (int i = startLevel; i <= endLevel; ++i)
		{
			// fill in the field here
			LevelAttributes attrib = new LevelAttributes();
			attrib.targetScore = 0;
			attrib.hasDestroyObjective =false;
			attrib.hasCollectCubeObjective = false;
			attrib.hasCollectObjectsObjective = false;
			attrib.hasImpurityObjective = false;
			attrib.totalObjectives = 0;



			// A level with no summary data keeps the defaults above: target score 0, no flags and
			// totalObjectives 0, so HasObjectivesData reports false for it.
			GravitySimpleLevelData simpleLevelData = levelSummary.GetLevelData(i);

			if (simpleLevelData != null)
			{
				attrib.targetScore = simpleLevelData.GetTargetScore();
				ObjectiveType objType = (ObjectiveType)simpleLevelData.GetObjectiveType();
				// Each flag is compared against a single type, so at most one is true. A
				// TARGET_SCORE level sets none of them but still counts as one objective.
				attrib.hasDestroyObjective = objType == ObjectiveType.DESTROY_BLOCKER;
				attrib.hasCollectCubeObjective = objType == ObjectiveType.COLLECT_CUBES;
				attrib.hasCollectObjectsObjective = objType == ObjectiveType.COLLECT_OBJECTS;
				attrib.hasImpurityObjective = objType == ObjectiveType.CLEAR_IMPURITIES;
				attrib.totalObjectives = 1;
			}


			levelAttributeList.Add(i, attrib);
		}
	}

	private static LevelDataHolder sharedInstance = null;
	public static LevelDataHolder Instance
	{
		get
		{
			if (sharedInstance == null)
			{
				// Lazy first access builds levels 1 through 100.
				Initialize(1, MAX_LEVEL_NUM);
			}

			return sharedInstance;
		}
	}

	public void PopulateDetailedObjectivesData()
	{
		int highestLevelUnlocked = LevelProgressionManager.Instance.GetNodeIndexAtLevel(LevelProgressionManager.Instance.GetCurrentLevel());
		// The preview window spans the ten nodes below the highest unlocked node, clamped to
		// 1..100. For example, node 35 gives 25..35 and node 4 gives 1..4.
		int minLevelNum = Mathf.Max(1, highestLevelUnlocked - 10);
		int maxLevelNum = Mathf.Min(LevelDataHolder.MAX_LEVEL_NUM, highestLevelUnlocked);
		GravityLevelsPreview.Instance.Populate(minLevelNum, maxLevelNum);

		GravityObjective objHolder = new GravityObjective();

		// Clearing is required because Dictionary.Add throws on a duplicate key when this runs a
		// second time.
		objectiveDataList.Clear();
		for (int i = startLevel; i <= endLevel; ++i)
		{
			GravitySimpleLevelData levelData = GetLevelData(i);
			// One GravityObjective is reused for every level, so ResetData must clear the previous
			// level's state before Setup.
			objHolder.ResetData();
			objHolder.Setup(levelData);

			// create the save object format
			Dictionary<string, Object> objList = objHolder.CreateObjectiveFormatting();
			objectiveDataList.Add(i, objList);
		}
	}

	public static void Initialize(int startLevel, int endLevel)
	{
		// A second call is ignored with an error, so the level range can only change after
		// Destroy.
		if (IsInitialized())
		{
			Debug.LogError("LevelDataHolder instance already exists");
			return;
		}

		DateTime curTimeInMilliSec = DateTime.Now;
		sharedInstance = new LevelDataHolder(startLevel, endLevel);

		TimeSpan dataLoadDuration = (DateTime.Now - curTimeInMilliSec);
		Debug.Log("<color=blue>LEVEL DATA HOLDER INITIALIZE " + dataLoadDuration.TotalMilliseconds + " msecs </color>");
	}

	public static bool IsInitialized()
	{
		return sharedInstance != null;
	}

	public static void Destroy()
	{
		sharedInstance.levelAttributeList.Clear();
		sharedInstance = null;
	}

	void LoadIfTargetScore(GravityObjectivesData objectivesData, LevelAttributes levelAttributes, int index)
	{
		if (objectivesData.type == (int)ObjectiveType.TARGET_SCORE)
		{
			levelAttributes.targetScore = (int)objectivesData.target;
		}
	}

	private bool HasKey(int level)
	{
		return levelAttributeList.ContainsKey(level);
	}

	public Dictionary<string, Object> GetObjectivesData(int level)
	{
		if (objectiveDataList.ContainsKey(level))
		{
			return objectiveDataList[level];
		}

		Debug.LogError("Objective for level " + level + " not found!");
		return null;
	}

	public bool IsMultipleObjective(int level)
	{
		if (!HasKey (level)) {
			return false;
		}

		// The constructor sets totalObjectives only to 0 or 1, so this returns false for every
		// cached level.
		return (levelAttributeList[level].totalObjectives > 1);
	}

	/// <summary>
	/// Checks the flags in a fixed priority: impurities, destroy, cube collection, object
	/// collection. It falls back to TARGET_SCORE, which is also the result for levels outside the
	/// cached range.
	/// </summary>
	public ObjectiveType GetPriorityObjectiveType(int level)
	{
		if (!HasKey (level)) {
			return ObjectiveType.TARGET_SCORE;
		}

		LevelAttributes levelData = levelAttributeList[level];

		if (levelData.hasImpurityObjective)
		{
			return ObjectiveType.CLEAR_IMPURITIES;
		}

		if (levelData.hasDestroyObjective)
		{
			return ObjectiveType.DESTROY_BLOCKER;
		}

		if (levelData.hasCollectCubeObjective)
		{
			return ObjectiveType.COLLECT_CUBES;
		}


		if (levelData.hasCollectObjectsObjective)
		{
			return ObjectiveType.COLLECT_OBJECTS;
		}

		return ObjectiveType.TARGET_SCORE;


	}

	public bool HasObjectivesData(int level)
	{
		// There is no HasKey guard here, so a level outside the cached range throws
		// KeyNotFoundException.
		return (levelAttributeList[level].totalObjectives > 0);
	}

	public GravitySimpleLevelData GetLevelData(int level)
	{
		// Reads the summary directly rather than the cache, so it also works outside the cached
		// range. It returns null when the summary failed to load.
		if (levelSummary != null)
		{
			return levelSummary.GetLevelData(level);
		}
		return null;
	}

	public bool HasDestroyObjective(int level)
	{
		if (!HasKey (level)) {
			return false;
		}

		LevelAttributes levelData = levelAttributeList[level];
		return levelData.hasDestroyObjective;
	}

	public bool HasCollectCubeObjective(int level)
	{
		if (!HasKey (level)) {
			return false;
		}

		LevelAttributes levelData = levelAttributeList[level];
		return levelData.hasCollectCubeObjective;
	}

	public bool HasCollectObjectsObjective(int level)
	{
		if (!HasKey (level)) {
			return false;
		}

		LevelAttributes levelData = levelAttributeList[level];
		return levelData.hasCollectObjectsObjective;
	}

	public bool HasImpurityObjective(int level)
	{
		if (!HasKey (level)) {
			return false;
		}

		LevelAttributes levelData = levelAttributeList[level];
		return levelData.hasImpurityObjective;
	}

	public int GetTargetScoreAt(int level)
	{
		// Like HasObjectivesData, this throws for levels outside the cached range.
		LevelAttributes levelData = levelAttributeList[level];
		return levelData.targetScore;
	}


	public int GetPlayerHighScoreAt(int level)
	{
		ProfileLevelMetric profileLevelMetric = ProfileLevelSystem.Instance.GetLevelData(level);
		int highestScore = profileLevelMetric.GetIntMetric("HighestScoreEarned");

		return highestScore;
	}

	public int GetStarsEarnedAt(int level)
	{
		int stars = 0;
		LevelStarInventoryData levelstarData = DNCPlayerDataHandler.Instance.GetLevelStarData(level);
		// On a cache miss, the star count comes from the progress controller and is written back
		// to player data, so later calls take the cached branch.
		if (levelstarData != null) {
			stars = levelstarData.count;
		} else {
			stars = UserProgressHandler.GetInstance().Controller.GetLevelStar(level, -1);
			DNCPlayerDataHandler.Instance.SetStarToLevel(level,stars);
		}

		return stars;
	}

	public bool IsLevelFinished(int level)
	{
		// Levels outside the cached range report false without querying the profile.
		if (!HasKey(level))
		{
			return false;
		}

		ProfileLevelMetric profileLevelMetric = ProfileLevelSystem.Instance.GetLevelData(level);
		int timesCompleted = profileLevelMetric.GetIntMetric("TimesCompleted");

		return timesCompleted > 0;
	}

}
