/*
 * Debug cheat panel whose buttons, wired as UI callbacks, change saved progress, hearts, gold and
 * quest counters, fire cheat events, open ad and social panels and reload the world map scene. The
 * screen pauses the game without a pause panel in Start and lifts that pause in OnHideEvent, so
 * every way of hiding it resumes play. Tab buttons switch which tabViews object is active. The
 * jump-to-level flow needs ChangeJumpLevelValue to store a parsed number before
 * OnJumpToLevelClicked uses it.
 */
using UnityEngine;

public class CheatsScreen : View 
{	
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================
	
	[SerializeField] private UIButton unliShakeToggleButton;
	[SerializeField] private GameObject[] tabViews;
	[SerializeField] private UIInput jumpLevelField;
	[SerializeField] private UIInput questCounterField;
	
	//=========================================================================
	//
	// PRIVATE MEMBERS
	//
	//=========================================================================
	
	private bool unliShakeOn = false;
	/// <summary>
	/// Target for OnJumpToLevelClicked; it starts at 0 and changes only when ChangeJumpLevelValue
	/// parses the input field successfully.
	/// </summary>
	private int jumpToLevel = 0;

	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	private void Start()
	{
		if (GamePauseHandler.Instance != null)
        {
			GamePauseHandler.Instance.SetPauseWithoutPanel(true, false, false);
        }

		// HideAllTabs then OnTab1Clicked leaves only the first tab object active, whatever state
		// the scene saved them in.
		HideAllTabs();
		OnTab1Clicked();

		// Shows the initial target of 0 so the field text matches jumpToLevel before the user
		// edits it.
		jumpLevelField.value = jumpToLevel.ToString();
	}
	
	public void OnExitButtonClicked()
	{
      	Hide();
    }

	public void OnWorldMapLoadTestClicked()
	{
		LoadingManager.LoadScene("WorldMapLoadTest");
	}

	public void OnUnlockAllLevelsClicked()
	{
		LevelProgressionManager.Instance.UnlockAllLevels();
		LoadingManager.LoadScene("LevelWorldMap");
	}

	public void OnLockAllLevelsClicked()
	{
		LevelProgressionManager.Instance.LockAllLevels();
		// Passes the whole current balance, as read from GetGoldCount, to DeductGold.
		ProfileDataSystem.Instance.DeductGold(ProfileDataSystem.Instance.GetGoldCount());

		// Both toggles are read before DeleteAll so they can be written back after the wipe; a
		// missing key reads as 1.
		int soundToggle = PlayerPrefs.GetInt("SOUND_TOGGLE_KEY", 1);
		int musicToggle = PlayerPrefs.GetInt("MUSIC_TOGGLE_KEY", 1);

		// Removes every PlayerPrefs key, so all other locally saved preferences are lost.
		PlayerPrefs.DeleteAll();

		PlayerPrefs.SetInt("SOUND_TOGGLE_KEY", soundToggle);
		PlayerPrefs.SetInt("MUSIC_TOGGLE_KEY", musicToggle);

		LoadingManager.LoadScene("LevelWorldMap");
	}

	public void OnCompleteLevelClicked()
	{
		Hide();
		EventBroadcaster.Instance.PostEvent(EventNames.ON_COMPLETE_LEVEL_CHEAT);
	}
	
	public void OnFailLevelClicked()
	{
		Hide();
		EventBroadcaster.Instance.PostEvent(EventNames.ON_FAIL_LEVEL_CHEAT);
	}
	
	public void OnRefillHeartsClicked()
	{
		Hide();
		// Calls AddHeart once per heart slot, as many times as GetMaxHeartSlot returns; the
		// maximum is re-read on each pass.
		for (int i = 0; i < ProfileDataSystem.Instance.GetMaxHeartSlot(); i++)
		{
			ProfileDataSystem.Instance.AddHeart( 1 );
		}
		if (GamePauseHandler.Instance != null)
        {
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
        }
	}
	
	public void OnEmptyHeartsClicked()
	{
		Hide();
		// Counts from 1 to the maximum inclusive, the same number of calls as the refill loop,
		// each deducting one heart.
		for (int i = 1; i <= ProfileDataSystem.Instance.GetMaxHeartSlot(); i++)
		{
			ProfileDataSystem.Instance.DeductHeart( 1 );
		}
		if (GamePauseHandler.Instance != null)
        {
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
        }
	}
	
	public void OnForceReachLimit()
	{
		Hide();
		
		GameRules gameRules = GameRules.Instance;
		
		if(gameRules == null)
			return;
		
		// A level with a time limit gets TimeLimitReached; any other level gets MoveLimitReached.
		if(gameRules.GetLimits().HasTimeLimit())
			gameRules.GetLimits().TimeLimitReached();
		else
			gameRules.GetLimits().MoveLimitReached();
	}

    public void OnUnliShakeButtonClicked()
    {
        // The flag lives only in this instance and starts off, so presses alternate: the first
        // posts the ON event, the second the OFF event.
        unliShakeOn = !unliShakeOn;

        if (unliShakeOn)
        {
            EventBroadcaster.Instance.PostEvent(EventNames.ON_UNLI_SHAKE_CHEAT_ON);
            // Writes to the first UILabel found under the toggle button.
            unliShakeToggleButton.GetComponentInChildren<UILabel>().text = "Unli Shake ON";
        }
        else
        {
            EventBroadcaster.Instance.PostEvent(EventNames.ON_UNLI_SHAKE_CHEAT_OFF);
            unliShakeToggleButton.GetComponentInChildren<UILabel>().text = "Unli Shake OFF";
        }
    }

	public void OnGoToBossClicked()
	{
		LevelProgressionManager levelManager = LevelProgressionManager.Instance;
		int currentLevel = levelManager.GetCurrentLevel();
		// Unlocks levels until the id FindNextBossLevel returns for the current level, then
		// reloads the map so the change shows.
		int nextBossLevel = levelManager.FindNextBossLevel(currentLevel);
		
		levelManager.UnlockLevelsUntil(nextBossLevel);
		LoadingManager.LoadScene("LevelWorldMap");
	}
	
	public void OnNextLevelClicked()
	{
		LevelProgressionManager.Instance.ReportLevelCompleted();
		LoadingManager.LoadScene("LevelWorldMap");
	}

	public void OnGoToChapterGateClicked()
	{
		Hide();
		LevelProgressionManager levelManager = LevelProgressionManager.Instance;
		int currentLevel = levelManager.GetCurrentLevel();

		// Ranges are tested from highest to lowest, so level 65 hits the 61 branch before the 41
		// or 21 ones. Level 20, or any level while IsInChapterGate is true, matches no branch and
		// only reloads the map.
		if (currentLevel <= 19 && !levelManager.IsInChapterGate())
		{
			levelManager.UnlockLevelsUntil(10001);
		}
		else if (currentLevel >= 61 && !levelManager.IsInChapterGate())
		{
			levelManager.UnlockLevelsUntil(10004);
		}
		else if (currentLevel >= 41 && !levelManager.IsInChapterGate())
		{
			levelManager.UnlockLevelsUntil(10003);
		}
		else if (currentLevel >= 21 && !levelManager.IsInChapterGate())
		{
			levelManager.UnlockLevelsUntil(10002);
		}

		LoadingManager.LoadScene("LevelWorldMap");
	}

	public void OnAddToMainQuestClicked()
	{
		// The quest counter field must hold an integer; int.Parse throws on any other text before
		// anything is changed.
		int progressToAdd = int.Parse(questCounterField.value);
		MainQuest activeMainQuest = QuestsManager.Instance.GetActiveMainQuest();

		if (activeMainQuest != null)
		{
			// A missing main quest skips only the progress step; the save, the update event and
			// Hide still run.
			activeMainQuest.GetCounter().AddProgress(progressToAdd);
		}
		
		QuestsManager.Instance.DebugCheatProgressSave();
		EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_QUEST_COUNTER);
		Hide();
	}

	public void OnAddToSideQuest1Clicked()
	{
		int progressToAdd = int.Parse(questCounterField.value);
		// Side quest slot 0; the next handler uses slot 1.
		SideQuest sideQuest1 = QuestsManager.Instance.GetSideQuest(0);

		if (sideQuest1 != null)
		{
			sideQuest1.GetCounter().AddProgress(progressToAdd);
		}

		QuestsManager.Instance.DebugCheatProgressSave();
		EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_QUEST_COUNTER);
		Hide();
	}

	public void OnAddToSideQuest2Clicked()
	{
		int progressToAdd = int.Parse(questCounterField.value);
		SideQuest sideQuest2 = QuestsManager.Instance.GetSideQuest(1);

		if (sideQuest2 != null)
		{
			sideQuest2.GetCounter().AddProgress(progressToAdd);
		}

		QuestsManager.Instance.DebugCheatProgressSave();
		EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_QUEST_COUNTER);
		Hide();
	}

	public void SendExtraMove()
	{
		// Returns when PPLSDK reports no login, before any overlay is shown.
		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}

		LoadingOverlay.Show();

		// The level id sent with the request is the last unlocked level, not the current one.
		int levelId = LevelProgressionManager.Instance.GetLastUnlockedLevel();

		PPLSDK.RequestCenter.SendToFriend(Request.ItemType.MoreMove, (success) =>
		{
			// The overlay is hidden whatever the success flag says.
			LoadingOverlay.Hide();
		},
		levelId, null, null, null);
	}

	public void AskExtraMove()
	{
		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}

		LoadingOverlay.Show();
		
		int levelId = LevelProgressionManager.Instance.GetLastUnlockedLevel();

		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MoreMove, (success) =>
		{
			LoadingOverlay.Hide();
		}, levelId);
	}

	public void OpenSupportFriend()
	{
		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}
		ViewHandler.Instance.Show("SupportFriendPanel");
	}

	public void AddMapPiece()
	{
		int levelID = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		// Only a last unlocked level id above 10000 gets a key and the update event; for other ids
		// nothing happens.
		if (levelID > 10000)
		{
			LevelProgressionManager.Instance.AddKeyEarned(levelID, 1);
			EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_CHAPTER_GATE_KEYS);
		}
	}

	public void OpenFeedPosting()
	{
		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}
		ViewHandler.Instance.Show("FeedPanel");
	}

	public void OpenNonRewardAds()
	{
		// Each ad button passes a fixed zone name and true to FyberAdsHelper; only the helper
		// method chosen and the zone differ.
		FyberAdsHelper.ShowAdsWithHeartReward("defaultVideoAndPictureZone", true);
	}

	public void OpenRewardAds()
	{
		FyberAdsHelper.ShowAdsWithHeartReward("rewardedVideoZone", true);
	}

	public void OpenHeartRewardAds()
	{
		FyberAdsHelper.ShowAdsWithHeartReward("outOfHearts", true);
	}

	public void OpenGoldRewardAds()
	{
		FyberAdsHelper.ShowAdsWithGoldReward("freeGoldPerDay", true);
	}

	public void OpenKeyRewardAds()
	{
		FyberAdsHelper.ShowAdsWithGateKeyReward("searchTorch", true);
	}

	public void OpenInterstitial()
	{
		DNCChartboostController.ShowInterstitial(ChartboostSDK.CBLocation.Default);
	}

	public void OpenMoreApps()
	{
		DNCChartboostController.ShowMoreApps(ChartboostSDK.CBLocation.Default);
	}

	public void OpenChartBoostRewardAds()
	{
		DNCChartboostController.ShowRewardedVideos(ChartboostSDK.CBLocation.Default);
	}

	public void OnAddGoldButtonClicked()
	{
		ProfileDataSystem.Instance.RedeemReward("test", 0, true);
	}

	public void OnJumpToLevelClicked()
	{
		LevelProgressionManager levelManager = LevelProgressionManager.Instance;
		// Locking everything first removes progress beyond the target, so this can move the player
		// backwards as well as forwards.
		levelManager.LockAllLevels();
		levelManager.UnlockLevelsUntil(jumpToLevel);
		LoadingManager.LoadScene("LevelWorldMap");
	}

	public void ChangeJumpLevelValue()
	{
		try
		{
			// On text that isn't an integer, the catch keeps the previous jumpToLevel and only
			// logs a warning.
			jumpToLevel = int.Parse(jumpLevelField.value);
		}
		catch
		{
			Debug.LogWarning("Please input a valid level!");
		}
	}

	public void ClearDataCubes()
	{
		// The registered IDataCenter service is cast to the concrete DataCenter so Clear can be
		// called; any other implementation makes the cast throw.
		var tempLogger = ((PLServices.Data.DataCenter)PLServices.Services.GetService<PLServices.Data.IDataCenter>());
		tempLogger.Clear();
	}

	public void OnTab1Clicked()
	{
		HideAllTabs();
		// Tab handlers index tabViews directly, so the array needs at least four entries.
		tabViews[0].SetActive(true);
	}

	public void OnTab2Clicked()
	{
		HideAllTabs();
		tabViews[1].SetActive(true);
	}

	public void OnTab3Clicked()
	{
		HideAllTabs();
		tabViews[2].SetActive(true);
	}

	public void OnTab4Clicked()
	{
		HideAllTabs();
		tabViews[3].SetActive(true);
	}

	private void HideAllTabs()
	{
		for (int i = 0; i < tabViews.Length; i++)
		{
			tabViews[i].SetActive(false);
		}
	}

	/// <summary>
	/// The override calls nothing, so a back press doesn't reach the base View handling while this
	/// panel is open.
	/// </summary>
	public override void OnBackButtonPressed()
    {
        //Do nothing
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();   
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();	
		
		// Lifts the pause set in Start whenever the panel hides, whichever button hid it.
		if (GamePauseHandler.Instance != null)
		{
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
		}
	}
}
