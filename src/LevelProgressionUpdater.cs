using UnityEngine;

public class LevelProgressionUpdater
{
	/// <summary>
	/// The stored key text is CURRENT_LEVEL even though the constant is named last level played.
	/// </summary>
	public const string LAST_LEVEL_PLAYED = "CURRENT_LEVEL";

	public LevelProgressionUpdater()
	{
	}

	/// <summary>
	/// The order matters: progress data is rebuilt, then the level pointers are read, then the node
	/// index, unlock flags, clouds and gate keys follow.
	/// </summary>
	public static void RefreshProgressionState()
	{
		if (SocialInitialization.HasInitialized)
        {
			UpdateUserProgressData();
			QueryLevelProgressionNodes();

			int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
			LevelProgressionManager.Instance.SetUnlockNodeBasedOnlevel(lastUnlockedLevel);
			LevelProgressionManager.Instance.RefreshUnlockNodes();

			PerformCorrespondingCloudBehavior(LevelProgressionManager.Instance.GetCurrentLevel());
			
			LevelProgressionManager.Instance.RefreshGateKeys();

			ActivityWatcher.ReportApplicationStarted();
		}
		else
        {
			Debug.LogError("RefreshProgressionState - SocialInitialization not initialized!");
			// Without social init the progress store is unusable, so the splash scene is loaded
			// again.
			LoadingManager.LoadScene("SplashScene");
		}
	}

	private static void QueryLevelProgressionNodes()
	{
		UserProgressController userData = UserProgressHandler.GetInstance().Controller;
		int newLastUnlockedLevelNode = userData.GetLastUnlockedNodeId(false);
		// The current level is always the last unlocked node; the previous level is taken as last
		// played.
		int newCurrentLevel = newLastUnlockedLevelNode;
		// force always using master data in debug
		bool forceLocalData = false;
		int newLastLevelPlayed = userData.GetPreviousLevelId(newCurrentLevel);

		if(LevelProgressionManager.DebugMode)
		{
			forceLocalData = LevelProgressionManager.Instance.ForceLocalLevelData();
			newLastLevelPlayed = LevelProgressionManager.Instance.GetLastLevelPlayed();

			newLastUnlockedLevelNode = LevelProgressionManager.Instance.GetLastUnlockedLevel();
			newCurrentLevel = newLastUnlockedLevelNode;

			// Always update during debug, so it can choose between questlog and wonderland.
			UpdateAnimationPositions (newLastLevelPlayed, newLastUnlockedLevelNode);
		}

		if(!forceLocalData)
		{
			// Set Current / Last Unlocked Level
			UpdateAnimationPositions (newLastLevelPlayed, newLastUnlockedLevelNode);

			LevelProgressionManager.Instance.SetUnlockLevel(newLastUnlockedLevelNode);
			LevelProgressionManager.Instance.SetCurrentLevel(newCurrentLevel);

			LevelProgressionManager.Instance.SetLastLevelPlayed(newLastLevelPlayed);
		}
	}

	/// <summary>
	/// On first start both pointers go straight to the end level so nothing animates; otherwise
	/// they move from startLevel to endLevel.
	/// </summary>
	static void UpdateAnimationPositions(int startLevel, int endLevel) {
		if (ActivityWatcher.IsApplicationFirstStart()) 
		{
			WorldMapPositionHolder.Instance.SetCharacterPointers (endLevel, endLevel);
			WorldMapPositionHolder.Instance.SetMapLevelPointers (endLevel, endLevel);
		} else if (LevelProgressionManager.Instance.ShouldPointToCurrent()) {
			// if After refreshing and we found the user is supposedly in a different level because he can either
			// a) earned more stars outside the game
			// b) store data manipulation (which we assume wont happen, but we take note off)
			// Then we will refresh our pointers towards the current users level
			WorldMapPositionHolder.Instance.SetCharacterPointers (endLevel, endLevel);
			WorldMapPositionHolder.Instance.SetMapLevelPointers (endLevel, endLevel);
		} else {
			WorldMapPositionHolder.Instance.SetCharacterPointers (startLevel, endLevel);
			WorldMapPositionHolder.Instance.SetMapLevelPointers (startLevel, endLevel);
		}
	}

    static void PerformCorrespondingCloudBehavior(int currentLevel)
    {
        if (CloudDisperseManager.Instance == null) return;
        if (!CloudDisperseManager.Instance.isActiveAndEnabled) return;

		// When the game just started
		// When the instantly unlocked nodes (levels) port us to another level, reposition
		if (ActivityWatcher.IsApplicationFirstStart()) 
        {
			CloudDisperseManager.Instance.DestroyClustersImmediately(currentLevel);
        } 
		else if (LevelProgressionManager.Instance.ShouldPointToCurrent()) 
        {
			CloudDisperseManager.Instance.DestroyClustersImmediately(currentLevel);

		} 
		else 
        {
			CloudDisperseManager.Instance.AttemptCloudDisperseOnLevel(currentLevel);
		}
    }

	private static void OnForceInitialize() {
		LevelProgressionManager.Instance.RefreshUnlockNodes();
		LevelProgressionManager.Instance.RefreshGateKeys();
	}

	public static void ResetUserProgressData()
	{
		PPLSDK.PlayerProgressStore.Reset ();
		UpdateUserProgressData ();
	}

    public static void UpdateUserProgressData()
    {
		// Defaults are created first and then overwritten from the stored player progress, so
		// values missing there keep their defaults.
		UserProgress userData = new UserProgress();
		userData.GenerateDefaultData();
		userData.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
		UserProgressHandler.GetInstance().Controller.SetUserDataModel(userData);
	}
}
