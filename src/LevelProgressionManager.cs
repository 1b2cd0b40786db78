using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// This class essentially behaves like a table in memory where it holds information about level progression, unlock nodes
/// , keys for gate, and references to destroy clouds
/// 
/// NOTE that this entire header is also taken care of by the levelData json file
/// </summary>
public class LevelProgressionManager 
{
	/// <summary>
	/// The map is five chapters of 20 levels, each followed by one gate numbered CHAPTER_BASE_LEVEL
	/// + chapter, so gates are 10001..10005.
	/// </summary>
	public const int LEVELS_PER_CHAPTER = 20;
	public const int GATES_PER_CHAPTER = 1;
	public const int CHAPTER_BASE_LEVEL = 10000;
	public const int CHAPTER_COUNT = 5;		

	public const int MAX_LEVEL_NUM = 100; // Only count regular levels. Used in levelreport
	/// <summary>
	/// Node indexes run 0..104 with 105 nodes in total, so this is the last index rather than a
	/// count.
	/// </summary>
	public const int MAX_LEVEL_NODES = 104;

	public const int COMING_SOON_LEVEL_NUM = 10005;
	public const int FEEDBACK_LEVEL_NUM = 11;

	public const int CHAPTER_GATE_1_NUM = 10001;
	public const int CHAPTER_GATE_2_NUM = 10002;
	public const int CHAPTER_GATE_3_NUM = 10003;
	public const int CHAPTER_GATE_4_NUM = 10004;

	private static bool DEBUG_MODE = false;

	public static bool DebugMode { get { return DEBUG_MODE;} }

	/// <summary>
	/// A class, not a struct, so nodes fetched from the table or list are shared and edits show in
	/// both.
	/// </summary>
	private class LevelNodeStruct
	{
		public bool isBoss; 
		public bool isChapterGate; 

		public bool isUnlocked; 
		public bool isCompleted; 

		public int numKeysEarnedForGate;
		public int numKeysNeededForGate;

		public int levelNum = -1;
	}

	private int currentChapter = 1;
	private int currentLevel = 1;
	private int lastLevelPlayed = 1;
	private int lastUnlockedLevel = 1;

	private Dictionary<int, LevelNodeStruct> levelNodeTable;
	private List<LevelNodeStruct> levelNodeList;

	private Queue<Action> postExecutionQueue;

	private LevelProgressionManager()
	{
		levelNodeTable = new Dictionary<int, LevelNodeStruct>();
		levelNodeList = new List<LevelNodeStruct>();
		postExecutionQueue = new Queue<Action>();
		InitializeLevelNodes();

		DEBUG_MODE = false;
	}

	private static LevelProgressionManager sharedInstance = null;
	public static LevelProgressionManager Instance
	{
		get 
		{
			if(sharedInstance == null)
				sharedInstance = new LevelProgressionManager();

			return sharedInstance;
		}

		set { sharedInstance = value;} 
	}

	private int lastUnlockedNode;
	private bool shouldPointToCurrent; // When the level just set is the last unlocked level,
									// when this flag is true, it will point at the current
									// level regardless of the known last unlocked node value.
									// This flag is cleared when levels have finished animation.


	

	public bool ShouldPointToCurrent()
	{
		return shouldPointToCurrent;
	}

	public void ReportCheckedPointerFinished()
	{
		shouldPointToCurrent = false;
	}

	public void AddLevelNode(LevelNode node)
	{
		AddLevelNode(node.Level, node.Type == LevelNode.LevelNodeType.BOSS_LEVEL, node.Type == LevelNode.LevelNodeType.CHAPTER_GATE);
	}

	/// <summary>
	/// Duplicate level numbers are ignored, so list order is fixed by the first insertion.
	/// </summary>
	public void AddLevelNode(int levelNum, bool isBoss, bool isChapterGate)
	{
		if (!levelNodeTable.ContainsKey (levelNum)) {
			LevelNodeStruct newNode = new LevelNodeStruct ();
			newNode.isBoss = isBoss;
			newNode.isChapterGate = isChapterGate;

			newNode.isUnlocked = false;
			newNode.isCompleted = false;
			newNode.levelNum = levelNum;

			levelNodeTable.Add (levelNum, newNode);
			levelNodeList.Add (newNode);
		}
	}

	/// <summary>
	/// Builds the list in map order: levels 1..20, gate 10001, levels 21..40, gate 10002 and so on,
	/// which the index formulas below rely on.
	/// </summary>
	private void InitializeLevelNodes()
	{
		int listIndex = 0; // we still don't know yet if there's an index [0] within the regular levels
		for(int chapterNum = 0; chapterNum < CHAPTER_COUNT; ++chapterNum)
		{
			for(int levelInChapter = 0; levelInChapter < LEVELS_PER_CHAPTER; ++levelInChapter)
			{
				int levelNum = levelInChapter+1 + chapterNum * LEVELS_PER_CHAPTER;
				bool isBoss = (levelInChapter+1) == LEVELS_PER_CHAPTER;

				AddLevelNode(levelNum, isBoss, false);
				listIndex++;
			}

			int chapterGateLevelNum = CHAPTER_BASE_LEVEL + chapterNum + 1;
			AddLevelNode(chapterGateLevelNum, false, true);
			listIndex++;
		}
	}

	private LevelNodeStruct GetLevelAtTable(int levelNum)
	{
		if(IsLevelExisting(levelNum))
		{
			return levelNodeTable[levelNum];
		}

		// Unknown levels get a fresh default node that is never stored, so writes to it are lost
		// and it reads as locked and not completed.
		LevelNodeStruct defaultNode = new LevelNodeStruct();
		defaultNode.isBoss = false;
		defaultNode.isChapterGate = false;

		Debug.LogWarning("Level " + levelNum + " not found in progression node!");
		return defaultNode;
	}

	/// <summary>
	/// Everything up to lastUnlockedNode is unlocked and everything before it completed; call
	/// SetUnlockNodeBasedOnlevel first so the index is current.
	/// </summary>
	public void RefreshUnlockNodes()
	{
		// we want to clear all previous data
		for(int i = 0 ; i < levelNodeList.Count; ++i)
		{
			LevelNodeStruct node = levelNodeList[i];
			node.isUnlocked = false;
			node.isCompleted = false;
		}

		for(int i = 0; i < levelNodeList.Count; ++i)
		{
			if(i <= lastUnlockedNode)
			{
				LevelNodeStruct node = levelNodeList[i];
				node.isUnlocked = true;
				if(i < lastUnlockedNode)
				{
					node.isCompleted = true;	
				}
			}
		}
	}

	/// <summary>
	/// Records the old current level as last played before overwriting it; in debug mode the level
	/// is capped at MAX_LEVEL_NODES and saved.
	/// </summary>
	public void SetCurrentLevel(int level)
	{
		SetLastLevelPlayed(currentLevel);
		if (DEBUG_MODE) {
			if(level>MAX_LEVEL_NODES){
				level=MAX_LEVEL_NODES;
			}
			Debug.Log("SetCurrentLevel() lastLevelPlayed "+currentLevel + ", currentLevel "+level);
			PlayerPrefs.SetInt("currentLevel", level);
		}

		currentLevel = level;
	}

	public void SetUnlockLevel(int level)
	{
		if (DEBUG_MODE) {
			if(level>MAX_LEVEL_NODES){
				level=MAX_LEVEL_NODES;
			}
			Debug.Log("SetUnlockLevel() "+level);
			PlayerPrefs.SetInt("lastUnlockedLevel", level);
		}

		lastUnlockedLevel = level;
	}

	public void SetLastLevelPlayed(int level)
	{
		lastLevelPlayed = level;

		if (DEBUG_MODE) {
			Debug.Log("SetLastLevelPlayed() lastLevelPlayed "+lastLevelPlayed);
			PlayerPrefs.SetInt("lastLevelPlayed", lastLevelPlayed);
		}
	}

	public void SetUnlockNodeBasedOnlevel(int unlockedLevel)
	{
		LevelNodeStruct currentNode = GetLevelAtTable(unlockedLevel);

		int index = 0;
		// Matches by reference; an unknown level returns a fresh node that matches nothing, so the
		// index ends as levelNodeList.Count and every node unlocks.
		for(int i = 0; i < levelNodeList.Count; ++i)
		{
			if(levelNodeList[i] == currentNode)
			{
				break;
			}

			index++;
		}

		lastUnlockedNode = index;
	}

	/// <summary>
	/// NOTE this is just a debug option
	/// </summary>
	/// <returns><c>true</c>, if local level data was forced, <c>false</c> otherwise.</returns>
	public bool ForceLocalLevelData()
	{
		return false;
	}

	public void ForceNextLevel()
	{
	}

	public bool HasAchievedThreeStar(int roundScoreEarned)
	{
		GravityCore.GravityScoreReqData scoreReqData = GamePlayManager.Instance.ScoreReqData;
		bool isThreeStar = roundScoreEarned >= scoreReqData.threeStar;
		bool isRewardAvailable = ProfileDataSystem.Instance.IsRewardAvailable("threeStars", currentLevel);

		return isThreeStar && isRewardAvailable;
	}

	public void UpdateLevelScore(int score)
	{
		GameObject userProgressGameObject = GameObject.Find("UserProgressHandler");

		bool hasUserProgressController = userProgressGameObject != null && UserProgressHandler.GetInstance().Controller != null;
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();

		// The high score is stored only on a pass, but the play count rises on every attempt.
		if (hasUserProgressController && GameEndHandler.Instance.HasPassedLevel())
		{
			UserProgressHandler.GetInstance().Controller.SetLevelHighScore(currentLevel, score);
		}

		if (hasUserProgressController)
		{
			UserProgressHandler.GetInstance().Controller.IncreaseLevelPlayCount(currentLevel);
		}

		if (hasUserProgressController)
        {
			int starEarned = UserProgressHandler.GetInstance().Controller.GetLevelStar(this.currentLevel, -1);

			// The three-star reward is redeemed only when the stored star count is exactly 3.
			if (starEarned == 3)
			{
				ProfileDataSystem.Instance.RedeemReward("threeStars", this.currentLevel, true);
			}

			DNCPlayerDataHandler.Instance.SetStarToLevel(this.currentLevel, starEarned);
        }
	}
	public int GetTotalStarsEarned()
	{
		return DNCPlayerDataHandler.Instance.GetTotalStarEarned();
	}

	/// <summary>
	/// Returns true if there's another level to be played
	/// </summary>
	/// <returns><c>true</c>, if level completed was reported, <c>false</c> otherwise.</returns>
	public bool ReportLevelCompleted()
	{
		if(!UserProgress.IsGateLevel(currentLevel)){
			AnalyticsManager.Instance.LevelDesignLevelSuccess();
		}

		DNCChartboostController.IncrementInterstitialShowCount();
		if(IsInBossLevel()){
			DNCStaticGameVariables.SetGameCompleteBossLevel (true);
		}

		// Replaying an earlier level unlocks nothing; the map pointers are sent back to the
		// unlocked level instead.
		if(currentLevel != lastUnlockedLevel)
		{
			Debug.Log("Current level not equal to last unlocked level: " + currentLevel + " != " + lastUnlockedLevel);
			ChangeLevelPointersToUnlockedLevel();

			return false;
		}

		Debug.LogWarning("Unlocking level node: " + GetNodeIndexAtLevel(currentLevel));

		// The last node at index MAX_LEVEL_NODES has no next node, so it returns false there.
		if(GetNodeIndexAtLevel(currentLevel) < MAX_LEVEL_NODES)
		{
			Debug.LogWarning("Unlocking next level of LVL" + currentLevel);

			// There is no next level if next idx is at the last level node
			if (UserProgressHandler.GetInstance().Controller != null)
			{
				UserProgressHandler.GetInstance().Controller.UnlockNextLevel(currentLevel);
			}
		}else{
			return false;
		}

		if(DEBUG_MODE)
			ForceNextLevel();

		return true;
	}

	public void ReportAnalyticsAndFeeds(){
		if(AnalyticsManager.IsReleaseBuild && hasTutorial(currentLevel)){
			AdsEventCenter.GetInstance().GetTracker<PELRODORAppsflyerAdEventTracker>().CompletedTutorial(currentLevel);
		}

		if (PPLSDK.IsLoggedIn)
		{
			if (!UserProgress.IsGateLevel(currentLevel))
			{
				int starEarned = UserProgressHandler.GetInstance().Controller.GetLevelStar(currentLevel, -1);
				//Feed start
				if (IsInBossLevel())
				{
					FacebookFeedHelper.PostCompleteBossLevel(currentLevel);
				}
				else
				{

					int highestScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(currentLevel);
					FacebookFeedHelper.PostCompleteLevel(currentLevel, highestScore, starEarned);
				}

				//Feed Pass Friends
				List<FriendProgress> progressList = FriendProgressHandler.GetInstance().Controller.GetFriendProgress(
					                                    currentLevel, currentLevel, null);
				int Count = progressList.Count;
				// Passing a friend is posted only when the first progress entry has at least one
				// social id; one is picked at random.
				if (Count != 0 && progressList[0].FriendSocialIds.Length != 0)
				{
					// Don't know why server has array of socialIds here, we only use one for now.
					int randomIdx = UnityEngine.Random.Range(0, progressList[0].FriendSocialIds.Length);
					string gameId = progressList[0].FriendSocialIds[randomIdx];
					FriendData friendData = PPLSDK.FriendStore.GetFriendDataBySocialId(gameId);

					int highestScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(currentLevel);
					FacebookFeedHelper.PostPassPlayer(friendData.Name, friendData.SocialId, currentLevel, highestScore);
					Debug.LogWarning("You just pass a friend!");
				}
			}
			else
			{
				//Feed Unlock World
				int chapterLevel = currentLevel - LevelProgressionManager.CHAPTER_BASE_LEVEL;
				FacebookFeedHelper.PostUnlockWorld(chapterLevel + 1);
			}
		}
	}

	public void ChangeLevelPointersToUnlockedLevel()
	{
		shouldPointToCurrent = true;
	}

	public void MoveToNextChapter()
	{
		currentChapter++;
	}

	public bool IsLevelExisting(int level)
	{
		return levelNodeTable.ContainsKey(level);
	}

	public bool IsInBossLevel()
	{
		LevelNodeStruct node = GetLevelAtTable(currentLevel);
		return node.isBoss;
	}

	public bool IsBossLevel(int level)
	{
		LevelNodeStruct node = GetLevelAtTable(level);
		return node.isBoss;
	}

	public bool IsInChapterGate()
	{
		LevelNodeStruct node = GetLevelAtTable(lastUnlockedLevel);
		return node.isChapterGate;
	}	

	public bool IsChapterGate(int level)
	{
		LevelNodeStruct node = GetLevelAtTable(level);
		return node.isChapterGate;
	}

	public bool IsLevelUnlocked(int levelNum)
	{
		LevelNodeStruct node = GetLevelAtTable(levelNum);
		return node.isUnlocked;
	}

	public bool IsLevelCompleted(int levelNum)
	{
		LevelNodeStruct node = GetLevelAtTable(levelNum);
		return node.isCompleted;
	}

	public int GetCurrentLevel()
	{
		return currentLevel;
	}

	public int GetLastUnlockedLevel()
	{
		return lastUnlockedLevel;
	}

	public int GetLastUnlockedNode()
	{
		return lastUnlockedNode;
	}

	public int GetLastLevelPlayed()
	{
		return lastLevelPlayed;
	}

	public int GetTotalLevelNodes()
	{
		return levelNodeList.Count;
	}

	public int GetLevelNumAtNode(int index)
	{
		// the index always tells us that there is a chapter gate per 21 nodes
		// we always want round it to smallest nearest whole number, no exceptions as it is using integer division
		int chapterNum = (index /(LEVELS_PER_CHAPTER+GATES_PER_CHAPTER))+1;

		// We want to find out what is the index when it is limited to 21 nodes
		// e.g. 62/21 = 2, 62 % 21 = 19, which is the node within that chapter
		int targetLevelNum = (index % (LEVELS_PER_CHAPTER+GATES_PER_CHAPTER))+ 1 + LEVELS_PER_CHAPTER * (chapterNum-1) ;
		// Position 20 in a block of 21 is the gate, e.g. index 41 gives 41 % 21 = 20 and chapter
		// 2, so gate 10002.
		if((index % (LEVELS_PER_CHAPTER+GATES_PER_CHAPTER))== LEVELS_PER_CHAPTER)
		{
			targetLevelNum = CHAPTER_BASE_LEVEL + chapterNum;
		}

		return targetLevelNum;
	}

	public int GetNodeIndexAtLevel(int levelNum)
	{
		// there are 1 chapter gate per 20 total nodes, 1 node = level/chapter gate
		// there are 5 boss levels, which you already account under 20 levels
		int nodeIndex = 1;
		if(levelNum >= CHAPTER_BASE_LEVEL)
		{
			int chapterLevel = levelNum - CHAPTER_BASE_LEVEL;
			// Gate n sits at index 20 + (n - 1) * 21, e.g. gate 10002 gives 41.
			nodeIndex = LEVELS_PER_CHAPTER + (chapterLevel -1) * (LEVELS_PER_CHAPTER+GATES_PER_CHAPTER);
		}
		else
		{
			// We need to convert level of regular levels to its relative node index
			// There are 1 chapter gate per 20 node, which means every one level == 1 node
			// For example level 21 = 21th chapter node, level 20 = 20th node
			int chapterNum = (levelNum-1)/LEVELS_PER_CHAPTER + 1; 

			// the actual formula to get the node index at chapn N is (level - (LEVELS_PER_CHAPTER*(n-1))) + chapter gate played
			// which when converted is the default 21 node start offset, which is (n-1) * 21 
			nodeIndex = (levelNum-1) % LEVELS_PER_CHAPTER + (chapterNum-1) * (LEVELS_PER_CHAPTER+GATES_PER_CHAPTER);
		}

		return nodeIndex;
	}

	public int GetNodeIndexWithinChapter(int levelNum)
	{
		if(levelNum < CHAPTER_BASE_LEVEL)
		{
			return (levelNum-1) % LEVELS_PER_CHAPTER;	
		}

		return LEVELS_PER_CHAPTER;
	}

	public int GetChapterAtLevel(int levelNum)
	{
		// Gates return their own chapter, e.g. 10003 gives 3.
		if(levelNum >= CHAPTER_BASE_LEVEL)
		{
			// Its a chapter gate
			return (levelNum - CHAPTER_BASE_LEVEL);
		}

		// its a regular level
		return ((levelNum-1)/LEVELS_PER_CHAPTER)+1;
	}

	/// <summary>
	/// Returns the last regular level before a gate, e.g. 10002 gives 40; any other input is
	/// returned unchanged.
	/// </summary>
	public int ChapterGatePrevLevel(int chapterGateLevel)
	{
		int lastLevel = chapterGateLevel;

		if (chapterGateLevel == CHAPTER_GATE_1_NUM){
			lastLevel = LEVELS_PER_CHAPTER;
		} else if (chapterGateLevel == CHAPTER_GATE_2_NUM){
			lastLevel = 40;
		} else if (chapterGateLevel == CHAPTER_GATE_3_NUM){
			lastLevel = 60;
		} else if (chapterGateLevel == CHAPTER_GATE_4_NUM){
			lastLevel = 80;
		} else if (chapterGateLevel == COMING_SOON_LEVEL_NUM){
			lastLevel = MAX_LEVEL_NUM;
		}

		return lastLevel;
	}

	public int DetermineChapterNumber(int levelNum){
		if(levelNum <= LEVELS_PER_CHAPTER || levelNum == CHAPTER_GATE_1_NUM) {
			return 1;
		} else if (levelNum <= 40 || levelNum == CHAPTER_GATE_2_NUM){
			return 2;
		} else if (levelNum <= 60 || levelNum == CHAPTER_GATE_3_NUM){
			return 3;
		} else if (levelNum <= 80 || levelNum == CHAPTER_GATE_4_NUM){
			return 4;
		}
		return 5;
	}

	/// <summary>
	/// Given a level, finds the next boss level from the levelNodeList
	/// </summary>
	public int FindNextBossLevel(int level)
	{
		int nodeIndex = GetNodeIndexAtLevel(level);

		for(int i = nodeIndex+1; i < levelNodeList.Count; ++i)
		{
			LevelNodeStruct checkNode = levelNodeList[i];
			if(checkNode.isBoss)
			{
				return checkNode.levelNum;
			}
		}

		Debug.Log("<color=red>nodeIndex </color>" + nodeIndex);
		Debug.Log("<color=red>levelNodeList count </color>" + levelNodeList.Count);
		Debug.Log("<color=red>No boss level found above level </color>" + level);

		// With no later boss, returns the given level so callers always get a valid level number.
		return level;
	}

	//For testing insertion of friends
	public void UnlockAllLevels()
	{		
		// Starts at index 1 and runs to MAX_LEVEL_NODES, so node 0 (level 1) is never reported
		// here.
		for (int i = 1; i <= MAX_LEVEL_NODES; ++i) {
			LevelNodeStruct node = levelNodeList[i];
			currentLevel = node.levelNum;
			lastUnlockedLevel = node.levelNum;
			ReportLevelCompleted ();

			if (DEBUG_MODE) {
				currentLevel = GetLastLevelPlayed ();
			}
		}
	}

	public void LockAllLevels()
	{
		LevelProgressionUpdater.ResetUserProgressData();
		SetCurrentLevel(1);
		SetLastLevelPlayed(1);
		SetUnlockLevel(1);
	}

	/// <summary>
	/// Unlocks nodes in map order up to and including targetLevel, or every node if it is not
	/// found.
	/// </summary>
	public void UnlockLevelsUntil(int targetLevel)
	{
		for(int i = 0; i < levelNodeList.Count; ++i)
		{
			LevelNodeStruct node = levelNodeList[i];
			UserProgressHandler.GetInstance().Controller.SetLevelUnlocked(node.levelNum, true, true);
			if(node.levelNum == targetLevel)
				break;

		}
	}

	public void AddKeyEarned(int chapterGateNum, int numKeysEarned)
	{
		UserProgressHandler.GetInstance().Controller.BuyMapPiece(chapterGateNum, numKeysEarned, true);
	}

	public int GetNumKeysLeft(int chapterGateNum)
	{
		if (UserProgressHandler.GetInstance().Controller != null)
		{
			return UserProgressHandler.GetInstance().Controller.GetMapPieceNeededToPass(chapterGateNum);
		}
		else
		{
			return 0;
		}
	}

	public List<string> GetFriendsMapList(int chapterId)
	{
		if (UserProgress.IsGateLevel(chapterId))
		{
			UserGate gateNode = (UserGate)UserProgressHandler.GetInstance().Controller.GetUserNode(chapterId);
			if (gateNode != null)
				return gateNode.FriendMapPieceList;
			return null;
		}

		return null;
	}	

	public int GetNumKeysEarned(int chapterGateNum)
	{
		LevelNodeStruct levelNode = GetLevelAtTable(chapterGateNum);
		if(levelNode.isChapterGate)
		{
			return GetLevelAtTable(chapterGateNum).numKeysEarnedForGate;
		}
		else
		{
			Debug.LogWarning(chapterGateNum + " is not a chapter gate!");
		}

		return 0;
	}

	public bool HasMetKeyRequirements(int levelNum)
	{
		// A gate counts as met only when no map pieces remain; with no controller this returns 0,
		// so it also counts as met.
		int numKeysLeft = GetNumKeysLeft(levelNum);
		return numKeysLeft == 0;
	}

	/// <summary>
	/// Refresh the keyNumbers needed, as we may not sure that server load first.
	/// This function should call after socialInit and ProfileDataSystem.AddLoadCallback
	/// </summary>
	public void RefreshGateKeys()
	{
		for (int i = 0; i < GetTotalLevelNodes(); ++i) {
			LevelNodeStruct node = levelNodeList [i];
			UpdateGateKeyNeeded (node);
		}

		EventBroadcaster.Instance.PostEvent (EventNames.ON_UPDATE_CHAPTER_GATE_KEYS);
	}

	/// <summary>
	/// Only unlocked gates get the requirement from adventure data, and the earned count is reset
	/// to 0 each time.
	/// </summary>
	private void UpdateGateKeyNeeded(LevelNodeStruct levelNode)
	{
		if (levelNode.isChapterGate && UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(levelNode.levelNum))
		{
			AdventureData adventureData = LevelDataManager.adventureData;
			foreach (ChapterData data in adventureData)
			{
				if (data.GateId == levelNode.levelNum)
				{
					levelNode.numKeysEarnedForGate = 0;
					levelNode.numKeysNeededForGate = data.NumberOfPassportRequired;
					break;
				}
			}
		}
	}

	bool hasTutorial(int level){
		string tutorialString = GameConstants.Instance.Get<string>("TUTORIAL_LEVELS");
		// TUTORIAL_LEVELS is a comma-separated list matched against the level number as exact
		// text.
		List<string> tutLevelList = tutorialString.Split(',').ToList();
		return tutLevelList.Contains(level.ToString());
	}
}
