/*
 * Commands that decide which screen to open next, each through ViewHandler.
 * ObjectiveUICommand.ShowUI walks an ordered chain of checks: chapter gate, Facebook connect
 * level, idle friends, first booster unlocks, promo bundles, level tutorials and bundles opened
 * from a notification. The first check that holds wins, and the level briefing is the fallback.
 * The rate-us and feedback commands open their own panel until the player has rated or sent
 * feedback, and after that they fall through to the same chain. Several branches also write
 * timestamps to PersistentStorage or redeem profile rewards, so they change what later calls will
 * pick.
 */
using UnityEngine;
using System;
using System.Linq;

public class ComingSoonUICommand : UICommand
{
    public ComingSoonUICommand() { }

    public void ShowUI()
    {
        Debug.LogWarning("SHOW COMING SOON!");
        ViewHandler.Instance.Show("ComingSoonPanel");
    }
}

public class EmptyUICommand : UICommand
{
    public EmptyUICommand() { }

    /// <summary>
    /// Opens nothing and leaves the current screens as they are.
    /// </summary>
    public void ShowUI()
    {
    }
}

public class GameFeedbackUICommand : ObjectiveUICommand
{
    public GameFeedbackUICommand() { }

    /// <summary>
    /// Until the user has sent feedback, this opens the feedback panel in place of the objective
    /// chain.
    /// </summary>
    public override void ShowUI()
    {
        if (!FeedbackScreen.HasUserSendFeedback()){
            ViewHandler.Instance.Show("FeedbackPanel");
        } else {
            base.ShowUI();
        }
    }
}

public class ObjectiveUICommand : UICommand
{
    public ObjectiveUICommand() { }

    public virtual void ShowUI()
    {
        // The branches are checked top to bottom and only the first that holds runs, so moving one
        // changes which screen wins when several apply.
        if (LevelProgressionManager.Instance.IsInChapterGate())
        {
            bool repeatMode;
            int levelToPlay = LevelProgressionManager.Instance.GetLastUnlockedLevel();
            repeatMode = !LevelProgressionManager.Instance.IsLevelCompleted(levelToPlay);

            ShowChapterGate();
        }
        else if (IsFBConnectLevel())
        {
            ViewHandler.Instance.Show("ConnectFbPanel");
        }
        else if (IsFriendIdleExist() && IsShowSupportFriends()) {
			ViewHandler.Instance.Show("SupportFriendPanel");
			PersistentStorage.SetString("support_friends", DateTime.Now.ToString());
		}
        else
        {
            int levelNum = LevelProgressionManager.Instance.GetCurrentLevel();

            TutorialPrelevel.TutorialPreLevelType tutorialType = TutorialPrelevel.TutorialPreLevelType.NONE;
            // Because of the else-if chain, a later booster check is not even called once an
            // earlier one returns true.
            if (PreLevelBoosterButton.ShowUnlockDialogOnFirstUnlock(BoosterConstants.PreLevelBoosterType.AREA_BOMB, 29))
            {
                SetupForBoosterUnlockedPopup(BoosterConstants.PreLevelBoosterType.AREA_BOMB);
            }
            else if (PreLevelBoosterButton.ShowUnlockDialogOnFirstUnlock(BoosterConstants.PreLevelBoosterType.LINE_BOMB, 32))
            {
                SetupForBoosterUnlockedPopup(BoosterConstants.PreLevelBoosterType.LINE_BOMB);
            }
            else if (PreLevelBoosterButton.ShowUnlockDialogOnFirstUnlock(BoosterConstants.PreLevelBoosterType.COLOR_BOMB, 35))
            {
                SetupForBoosterUnlockedPopup(BoosterConstants.PreLevelBoosterType.COLOR_BOMB);
            }
            else if (levelNum >= 30 && ProfileDataSystem.Instance.IsRewardAvailable("starterPackageBundle", 0))
            {
                Debug.Log("Should show level 30 starter package! ");
                TutorialPrelevel.Instance.StartPackageTutorial();
                // SetStringIfNotExist keeps the first stored UTC time, so showing the offer again
                // does not reset it.
                PersistentStorage.SetStringIfNotExist("STARTER_PACKAGE_BUNDLE_KEY_STRING", DateTime.UtcNow.ToString());
                ProfileDataSystem.Instance.RedeemReward("starterPackageBundle", 0, true);
            }
            else if (levelNum >= 21 && ProfileDataSystem.Instance.IsRewardAvailable("firstTimeGoldOffer", 0) && Bundle.FirstTimeBuyerExtraConditionMet())
            {
                ShowPromoBundle("FIRST_TIME_BUYER_BUNDLE_KEY_STRING", "1stTimeBuyerOfferPanel");
                // The reward is redeemed whether ShowPromoBundle opened the offer or fell back to
                // the briefing.
                ProfileDataSystem.Instance.RedeemReward("firstTimeGoldOffer", 0, true);
            }
            else if (levelNum >= 38 && ProfileDataSystem.Instance.IsRewardAvailable("maxHeartBundle", 0) && !PlayerInventory.HasPermanentBooster("PlusMaxHeart"))
            {
                ShowPromoBundle("MAX_HEART_BUNDLE_KEY_STRING", "GoldPlusMaxHeartPanel");
                ProfileDataSystem.Instance.RedeemReward("maxHeartBundle", 0, true);
            }
            else if (levelNum >= 52 && ProfileDataSystem.Instance.IsRewardAvailable("longRunBundle", 0) && !PlayerInventory.HasPermanentBooster("FasterHeartCooldown"))
            {
                ShowPromoBundle("REDUCE_COOLDOWN_BUNDLE_KEY_STRING", "LongRunBundlePanel");
                ProfileDataSystem.Instance.RedeemReward("longRunBundle", 0, true);
            }
            else if (levelNum == 16 && !TutorialPrelevel.Instance.IsTutorialCompleted(16))
            {
                TutorialPrelevel.Instance.StartDragonStoreTutorial();
            }
            else if (levelNum == 2 && !TutorialPrelevel.Instance.IsTutorialCompleted(2))
            {
                SetupLevelPreviewTutorial2();
            }
            else if (levelNum == 3 && !TutorialPrelevel.Instance.IsTutorialCompleted(3))
            {
                SetupLevelPreviewTutorial3();
            }
            else if (levelNum == 9 && !TutorialPrelevel.Instance.IsTutorialCompleted(9))
            {
                SetupQuestTutorial(9);
            }
            else if (levelNum == 12 && IsMainQuestOneActive() && !TutorialPrelevel.Instance.IsTutorialCompleted(12))
            {
                SetupQuestTutorial(12);
            }
            else if (Bundle.IsBundleFromNotification)
            {
                // With several bundles, the bundle window opens. Otherwise the first available of
                // the four opens, and if none is available nothing is shown.
                if (Bundle.GetBundleCount > 1)
                {
                    ViewHandler.Instance.Show("BundleWindowPanel");
                }
                else if (Bundle.CheckIfBundleAvailable("STARTER_PACKAGE_BUNDLE_KEY_STRING"))
                {
                    ViewHandler.Instance.Show("StarterPackagePanel");
                }
                else if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
                {
                    ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
                }
                else if (Bundle.CheckIfBundleAvailable("MAX_HEART_BUNDLE_KEY_STRING"))
                {
                    ViewHandler.Instance.Show("GoldPlusMaxHeartPanel");
                }
                else if (Bundle.CheckIfBundleAvailable("REDUCE_COOLDOWN_BUNDLE_KEY_STRING"))
                {
                    ViewHandler.Instance.Show("LongRunBundlePanel");
                }
                // The flag is cleared after one use, so the next call takes the normal path.
                Bundle.IsBundleFromNotification = false;
            }
            else
            {
                SetupForNormalPopup();
            }
        }
    }

    /// <summary>
    /// Only the area bomb gets a tutorial type, a free booster and the intro state. The line and
    /// colour bombs only get the focus. Every case then opens the briefing.
    /// </summary>
    private void SetupForBoosterUnlockedPopup(BoosterConstants.PreLevelBoosterType boosterType)
    {
        if (boosterType == BoosterConstants.PreLevelBoosterType.AREA_BOMB)
        {
            Debug.Log("SetupForBoosterUnlockedPopup: " + boosterType);
            TutorialPrelevel.Instance.FocusOnBooster("PreLevelBoosterWhirlwind");
            TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.AREABOMB);
            PlayerInventory.AssignFreeBooster("PreLevelBoosterWhirlwind");
            TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.INTRO_ANIMATION;

            PlayerInventory.PrelevelTutorial = true;
        }
        else if (boosterType == BoosterConstants.PreLevelBoosterType.LINE_BOMB)
        {
            TutorialPrelevel.Instance.FocusOnBooster("PreLevelBoosterLimestone");
        }
        else if (boosterType == BoosterConstants.PreLevelBoosterType.COLOR_BOMB)
        {
            TutorialPrelevel.Instance.FocusOnBooster("PreLevelBoosterMagicDust");
        }
        SetupForNormalPopup();
    }

    /// <summary>
    /// Looks for the level 2 node first and falls back to a scene object with that name. Its world
    /// position is converted to NGUI space for the hand.
    /// </summary>
    private void SetupLevelPreviewTutorial2()
    {
        GameObject levelButton = null;
        LevelNode node = LevelNodesManager.Instance.GetNode(2);
        if (node != null)
        {
            levelButton = node.gameObject;
        }
        else
        {
            levelButton = GameObject.Find("1_2");
        }
        Vector3 nguiPos = CamUtils.WorldToNguiPosition(levelButton.transform.position);
        TutorialPrelevel.Instance.ShowHandOn(nguiPos, TutorialPrelevel.TutorialHandTarget.LEVEL_BUTTON, true);
        TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.LEVEL2PREVIEW);

        TutorialPrelevelMascot.Instance.LoadMascot(2);
    }

    private void SetupLevelPreviewTutorial3()
    {
        TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.LEVEL3PREVIEW);

        TutorialPrelevelMascot.Instance.LoadMascot(3);
        // When the mascot leaves, the tutorial type is cleared, tutorial 3 is saved as completed
        // and the map can scroll freely again.
        TutorialPrelevelMascot.Instance.SetMascotExitAction(() =>
        {
            TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
            TutorialPrelevel.Instance.SaveCompletedTutorial(3);
            WorldMapScroller.Instance.UnrestrictMapMovement();
            
        });

        TutorialPrelevelMascot.Instance.ExitMascot(3f);
    }

    private void SetupQuestTutorial(int tutorialLevel)
    {
        GameObject questButton = GameObject.Find("QuestButton");
        TutorialPrelevel.Instance.ShowHandOn(questButton.transform.position, TutorialPrelevel.TutorialHandTarget.QUEST_BUTTON, true);
        TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.QUESTBUTTON);

        TutorialPrelevelMascot.Instance.LoadMascot(tutorialLevel);
    }

    /// <summary>
    /// Show puts the briefing on top at once, which is why GetActiveView can fetch it on the next
    /// line. The cast expects that view to be a LevelObjectiveScreen.
    /// </summary>
    private void SetupForNormalPopup()
    {
        ViewHandler.Instance.Show("LevelBriefingScreenPanel");
        LevelObjectiveScreen levelObjectivesScreen = (LevelObjectiveScreen) ViewHandler.Instance.GetActiveView ();
        levelObjectivesScreen.SetLevelToPlay(LevelProgressionManager.Instance.GetCurrentLevel ());
    }

    /// <summary>
    /// True only when the active main quest has that ID and IsQuestAchieved returns true.
    /// </summary>
    private bool IsMainQuestOneActive()
    {
        bool state = true;
        MainQuest quest = QuestsManager.Instance.GetActiveMainQuest();
        bool bAchieved = quest.GetQuestID() == "MAIN_QUEST_0000" && quest.IsQuestAchieved() == state;

        return bAchieved;
    }

	private bool IsFriendIdleExist(){
		// Needs a logged-in player and at least one idle friend with IdleDays above 0.
		return PPLSDK.IsLoggedIn && FriendProgressHandler.GetInstance().Controller.GetIdleFriendList().Count(m=>m.IdleDays>0)>0;
	}

	private bool IsShowSupportFriends(){
		bool isShow = true;
		// The delay is in minutes, so 1440 is 24 hours. For example, a panel shown 10 hours ago
		// gives 600 minutes, which is under 1440, so it is not shown.
		int delay = 1440;

		string lastShowSupport= PersistentStorage.GetString ("support_friends");
		// A missing or empty stored time means the panel has never been shown, so it is shown now.
		if(!string.IsNullOrEmpty(lastShowSupport)){

			try{
				DateTime lastTime = DateTime.Parse(lastShowSupport);
				if((DateTime.Now - lastTime).TotalMinutes < delay)
					isShow = false;	
			}catch(Exception e){
				Debug.LogError("Cannot Parse String ["+lastShowSupport+"] To DateTime "+e.Message);
				// A stored time that cannot be parsed is logged and hides the panel rather than
				// showing it.
				isShow = false;
			}

		}

		return isShow;
	}

    private bool IsFBConnectLevel()
	{
		// Logged-in players are never sent to the connect panel.
		if(PPLSDK.IsLoggedIn)
		{
			return false;
		}

		string levels = GameConstants.Instance.Get<string>("FB_CONNECT_LEVELS");
		// The constant is a comma-separated list of levels. With "5,10" and current level 10, the
		// loop matches and the method returns true. int.Parse throws on any entry that is not a
		// whole number.
		string[] showFBLevels = levels.Split(',');

		int currLevel = LevelProgressionManager.Instance.GetCurrentLevel();

		bool match = false;
		for(int i=0; i<showFBLevels.Length; i++)
		{
			if(int.Parse(showFBLevels[i]) == currLevel)
			{
				match = true;
				break;
			}
		}

		return match;
	}

    private void ShowPromoBundle(string notifKey, string uiScreen)
    {
        // Stores the first time the offer was reached, keyed by the notification key that
        // Bundle.CheckIfBundleAvailable reads next.
        PersistentStorage.SetStringIfNotExist(notifKey, DateTime.UtcNow.ToString());
        if (Bundle.CheckIfBundleAvailable(notifKey))
        {
            ViewHandler.Instance.Show(uiScreen);
            // If the level select HUD is among the shown views, its bundle button is switched on
            // so the offer can be opened again from there.
            if (ViewHandler.Instance.IsViewExisting("LevelSelectHUDPanel"))
            {
                LevelSelectHudScreen screen = (LevelSelectHudScreen) ViewHandler.Instance.FindActiveView("LevelSelectHUDPanel");
                screen.SetBundleButtonActive(true);
            }
        }
        else
        {
            // When the bundle is not available, the briefing opens instead.
            SetupForNormalPopup();
        }
    }

    /// <summary>
    /// Static, so it can be called without a command. It does nothing outside a chapter gate and
    /// checks the gate again itself. It tests the current level, whereas ShowUI looked up the last
    /// unlocked level.
    /// </summary>
    public static void ShowChapterGate()
    {
        if (LevelProgressionManager.Instance.IsInChapterGate())
		{
            bool repeatMode;
			int levelNum = LevelProgressionManager.Instance.GetCurrentLevel();

            Debug.Log("ShowChapterGate() levelNum " + levelNum);

            repeatMode = !LevelProgressionManager.Instance.IsLevelCompleted(levelNum);
            // The open gate shows until the chapter is completed or the torch limit for this level
            // is met. After that, the completed gate is shown.
            if (!(ChapterGateScreen.IsChapterCompleted() || ChapterGateScreen.IsTorchLimitMet(levelNum)))
            {
                ViewHandler.Instance.Show("NewChapterGatePanel");
            }
            else
            {
                ViewHandler.Instance.Show("NewChapterGateCompletedPanel");
            }
        }
    }
}

public class RateUsUICommand : ObjectiveUICommand
{
    public RateUsUICommand() { }

    /// <summary>
    /// Until the player has rated, this opens the rate-us panel instead of the objective chain.
    /// </summary>
    public override void ShowUI()
    {
        if (!RateUsScreen.HasPlayerRated())
        {
            ViewHandler.Instance.Show("RateUsPanel");
        }
        else
        {
            base.ShowUI();
        }
    }
}
