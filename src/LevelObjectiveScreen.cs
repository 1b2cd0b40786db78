/*
 * Drives the pre-level briefing view: SetLevelToPlay fills the header, high score, star sprites,
 * reward icon and targets for one level, and the play and booster buttons then act on that stored
 * level. The screen runs in one of two modes, chosen by whether SetInGameAction has supplied
 * callbacks. With no callbacks it acts as the world-map briefing and loads GameScene on play. With
 * callbacks, play and hide are handed back to the caller. A shared tutorial singleton gates most
 * buttons, so taps return early while its hand pointer or activation state calls for another step.
 */
using System;
using UnityEngine;

/// <summary>
/// Populated once in Start with the progression manager's current level, and repopulated whenever a
/// caller invokes SetLevelToPlay.
/// </summary>
public class LevelObjectiveScreen : View
{
    [SerializeField]
    private LocalizedLabel levelLabel;

    [SerializeField]
    private TargetViewPopulator targetViewPopulator;

    [SerializeField] 
    private UILabel highScoreLabel;

    [SerializeField]
    private UISprite[] stars;
    /// <summary>
    /// Sprite names swapped onto the stars; SetLevelToPlay resets every star to empty before
    /// filling the earned ones.
    /// </summary>
    private const string STARS_EMPTY = "icon_star_empty";
    private const string STARS_FULL = "icon_star_with_border";

    [SerializeField]
    private UISprite goldIcon;

    [SerializeField] 
    private GameObject onlineFriendScrollView;
    [SerializeField] 
    private GameObject offlineFriendScrollView;
    [SerializeField] 
    private UIButton facebookButton;

    [SerializeField]
    private PreLevelBoosterButton[] preBoosterButtons;

    [SerializeField]
    private GameObject playButton;

    // THIS CORRESPONDS TO THE NUMBER OF LEVEL THE PLAYER WANTS TO PLAY
    private int levelToPlay = 0; 
    /// <summary>
    /// Starts false and becomes true after the first Hide. The first hide is therefore silent, and
    /// OnEnable plays the pop-in sound only on later showings.
    /// </summary>
    private bool isPreLoaded = false;

    private string[] preLevelBoosters = new string[] { "PreLevelBoosterWhirlwind", "PreLevelBoosterLimestone", "PreLevelBoosterMagicDust" };

    /// <summary>
    /// Set by SetInGameAction; a null play action is the test used throughout to tell world-map
    /// mode from in-game mode.
    /// </summary>
    private Action onIngamePlayAction;
    private Action onIngameHideAction;

    /// <summary>
    /// Passing null restores world-map behaviour only for the checks that read that field: play
    /// handling reads the play action, and Hide's tutorial guard reads the hide action.
    /// </summary>
    public void SetInGameAction(Action onPlayAction, Action onHideAction)
    {
        onIngamePlayAction = onPlayAction;
        onIngameHideAction = onHideAction;
    }

    private void OnEnable()
    {
        if (isPreLoaded)
        {
            SoundManager.Instance.PlaySFX("mainPopUp_in", 0.3f);
        }
    }

    private void Awake()
    {
        DoNotDestroy();
    }

    // Use this for initialization
    private void Start ()
    {
        SetCancelable(true);
        // Uses the level stored by the progression manager, not levelToPlay's initial zero.
        SetLevelToPlay(LevelProgressionManager.Instance.GetCurrentLevel());
    }
	
    public void ConnectToFacebook()
    {
        // While the tutorial hand is pointing, the login button is ignored so the tutorial step is
        // not interrupted.
        if (TutorialPrelevel.Instance.IsHandActive)
        { 
            return;
        }
        // Disabled until the login callback runs, so repeated taps cannot start a second login;
        // the callback re-enables it whether login succeeded or not.
        facebookButton.isEnabled = false;
        SocialInitialization.Instance.FacebookLogin((bool success) =>
        {
            // Only in world-map mode is the result routed to LoginResultAction with the world-map
            // scene name; in-game mode just swaps the friend pane.
            if (onIngamePlayAction == null)
            {
                LoginResultAction.HandleResult(success, "LevelWorldMap");
            }

            SwitchFriendPaneView(success);
            facebookButton.isEnabled = true;

        }, PELRODORAnalytics.FbLoginScreen.LevelBriefingScreen);
    }

    public void SwitchFriendPaneView(bool isOnline)
    {
        // Exactly one of the two friend panes is active at any time.
        onlineFriendScrollView.SetActive(isOnline);
        offlineFriendScrollView.SetActive(!isOnline);
    }

    public void SetLevelToPlay(int level)
    {
        levelToPlay = level;
        bool playerHasReward = ProfileDataSystem.Instance.IsRewardAvailable("threeStars", levelToPlay);
        // The gold icon shows only while a three-star reward is still available for this level.
        goldIcon.gameObject.SetActive(playerHasReward);
        levelLabel.FormatText("LEVEL_HEADER_STRING", levelToPlay);
        highScoreLabel.text = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(levelToPlay).ToString();

        // Example: with three star sprites and starCount 2, the first loop sets all three to empty
        // and the second fills indices 0 and 1, leaving index 2 empty.
        int starCount = LevelDataHolder.Instance.GetStarsEarnedAt(levelToPlay);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].spriteName = LevelObjectiveScreen.STARS_EMPTY;
        }

        for (int i = 0; i < starCount; i++)
        {
            stars[i].spriteName = LevelObjectiveScreen.STARS_FULL;
        }

        targetViewPopulator.UpdateView(levelToPlay);

        // Posted after the view is refreshed, so listeners re-check pre-level booster unlocks
        // against the newly set level.
        EventBroadcaster.Instance.PostEvent(EventNames.ON_CHECK_PRELEVEL_BOOSTER_UNLOCK);
    }

    /// <summary>
    /// Empty override: the base back-button handling does not run, so back presses do nothing on
    /// this screen.
    /// </summary>
    public override void OnBackButtonPressed()
    {
    }

    public override void Hide()
    {
        // In world-map mode the screen will not close while a pre-level tutorial exists; in-game
        // mode skips this guard.
        if (onIngameHideAction == null && TutorialPrelevel.Instance.HasTutorial())
        {
            return;
        }
        base.Hide();
        // The first Hide only marks the screen as preloaded and plays no sound.
        if (isPreLoaded)
        {
            SoundManager.Instance.PlaySFX("popup_out", 0.0f);
        }
        isPreLoaded = true;
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        // After the base hide event, in-game mode hands control back to the caller.
        if (onIngameHideAction != null)
        {
            onIngameHideAction();
        }
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        // Refreshes the friend pane from the current login state on every showing.
        SwitchFriendPaneView(PPLSDK.IsLoggedIn);

        // When an activated tutorial is running, the hand is placed on the play button, which
        // OnPlayButtonClicked then accepts.
        if (TutorialPrelevel.Instance.TutorialType != TutorialPrelevel.TutorialPreLevelType.NONE &&
            TutorialPrelevel.Instance.State == TutorialPrelevel.TutorialPreLevelState.ACTIVATED)
        {
            TutorialPrelevel.Instance.ShowHandOn(
                playButton, TutorialPrelevel.TutorialHandTarget.PLAYBUTTON);
        }
    }
    
    public void OnExitButtonClicked()
    {
        Hide();
    }

    public void OnPlayButtonClicked()
    {

        //If tutorial is active
        //Only allow play button has been activated 
        if (TutorialPrelevel.Instance.HasTutorial() &&
            TutorialPrelevel.Instance.State != TutorialPrelevel.TutorialPreLevelState.ACTIVATED)
        {
            return;
        }
        // The click sound plays once the tutorial check passes, even if CanPlay then fails for
        // lack of hearts.
        SoundManager.Instance.PlaySFX("button");

        if (CanPlay())
        {
            StartGame();
        }
    }

    private void StartGame()
    {
        // Booster analytics read the progression manager's current level, which in world-map mode
        // is only set to levelToPlay further down.
        ReportAnalyticsOnStartLevel();

        if (onIngamePlayAction == null)
        {
            if (AnalyticsManager.IsReleaseBuild)
            {
                AnalyticsManager.Instance.GetAnalytics().PELRODORLevelEnter(LevelProgressionManager.Instance.GetCurrentLevel());
            }
            if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.LEVEL2PREVIEW)
            {
                TutorialPrelevel.Instance.EndLevelTwoPreviewTutorial();
            }
            // The chosen level is stored before the play is reported, and observers are cleared
            // before GameScene loads.
            LevelProgressionManager.Instance.SetCurrentLevel(levelToPlay);
            ProfileLevelSystem.Instance.ReportLevelPlay(LevelProgressionManager.Instance.GetCurrentLevel());
            EventBroadcaster.Instance.RemoveAllObservers();
            LoadingManager.LoadScene("GameScene");
        }
        else
        {
            onIngamePlayAction();
        }
        // Hidden in both modes after starting, so a second tap cannot start the level again.
        playButton.SetActive(false);
    }
    
    private void ReportAnalyticsOnStartLevel()
    {
        if (AnalyticsManager.IsReleaseBuild)
        {
            // Covers the three boosters in preLevelBoosters plus the extra-moves booster; each
            // activated one is reported separately with the level number.
            string[] boosterNames = new string[] { "PreLevelBoosterWhirlwind", "PreLevelBoosterLimestone", "PreLevelBoosterMagicDust", "PreLevelBoosterMoves" };
            int levelNumber = LevelProgressionManager.Instance.GetCurrentLevel();
            for (int i = 0; i < boosterNames.Length; i++)
            {
                if (PlayerInventory.CheckBoosterActivated(boosterNames[i]))
                {
                    AnalyticsManager.Instance.GetAnalytics().PreLevelBoosterActivation(levelNumber, boosterNames[i]);
                }
            }
        }
    }

    private bool CanPlay()
    {
        // With too few hearts, the out-of-hearts panel is shown and initialised and the level does
        // not start; the cast assumes the panel just shown is the active view.
        bool hasHearts = ProfileDataSystem.Instance.HasEnoughHearts();    
        if (!hasHearts)
        {
            ViewHandler.Instance.Show("OutofHeartsPanel");
            OutOfHeartsScreen outOfHeartsScreen = (OutOfHeartsScreen)ViewHandler.Instance.GetActiveView();
            outOfHeartsScreen.Initialize();
            return false;
        }
        return true;
    }

    public void OnAreaBombBoosterClicked()
    {
        // Only in world-map mode with the area-bomb tutorial: a tap after activation is ignored;
        // otherwise the tutorial is set to wait for the booster. Under any other tutorial, taps
        // are blocked while the hand is shown.
        if (onIngamePlayAction == null && TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.AREABOMB)
        {
            if(TutorialPrelevel.Instance.State == TutorialPrelevel.TutorialPreLevelState.ACTIVATED)
            {
                return;
            }
            
            //Wait for player to active booster
            TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.WAIT_BOOSTER_ACTIVATION;
        }
        else if (TutorialPrelevel.Instance.IsHandActive)
        {
            return;
        }

        int LevelBoosterUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        
        // Example: if the last unlocked level is 28, the locked sound plays and a "Play level 29
        // to unlock." dialog appears; at 29 or above, the booster info panel opens.
        int unlockGoalLevelId = 29;
        if (LevelBoosterUnlocked < unlockGoalLevelId)
        {
            SoundManager.Instance.PlaySFX("button_locked");
            GenericDialog genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
            genericDialog.SetMessageWithText("Play level " + unlockGoalLevelId + " to unlock.");
            // The empty lambda gives the dialog a neutral button that runs no extra code.
            genericDialog.SetNeutralAction(() =>
            {
                
            });
        }
        else
        {
            SoundManager.Instance.PlaySFX("button");
            ViewHandler.Instance.Show("BoosterInfoPanel");
            BoosterScreen boosterDialogScreen = (BoosterScreen)ViewHandler.Instance.GetActiveView();
            boosterDialogScreen.UpdateDisplay("PreLevelBoosterWhirlwind");

            AnalyticsManager.Instance.MonetizationSelectItem("PreLevelBoosterWhirlwind");
        }
    }

    public void OnLineBombBoosterClicked()
    {
        // Unlike the area-bomb handler, this tutorial check also applies in in-game mode.
        if(TutorialPrelevel.Instance.TutorialType ==TutorialPrelevel.TutorialPreLevelType.LINEBOMB)
        {
            if (TutorialPrelevel.Instance.State != TutorialPrelevel.TutorialPreLevelState.ACTIVATED)
            {
                TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.WAIT_BOOSTER_ACTIVATION;
            }
            else
            {
                return;
            }
        }
        else if(TutorialPrelevel.Instance.IsHandActive)
        {
            return;
        }

        int LevelBoosterUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        
        // Same lock flow with threshold 32: a last unlocked level of 31 shows the lock dialog, and
        // 32 opens the info panel.
        int unlockGoalLevelId = 32;
        if (LevelBoosterUnlocked < unlockGoalLevelId)
        {
            SoundManager.Instance.PlaySFX("button_locked");
            GenericDialog genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
            genericDialog.SetMessageWithText("Play level " + unlockGoalLevelId + " to unlock.");
            genericDialog.SetNeutralAction(() =>
            {
                
            });
        }
        else
        {
            SoundManager.Instance.PlaySFX("button");
            ViewHandler.Instance.Show("BoosterInfoPanel");
            BoosterScreen boosterDialogScreen = (BoosterScreen)ViewHandler.Instance.GetActiveView();
            boosterDialogScreen.UpdateDisplay("PreLevelBoosterLimestone");

            AnalyticsManager.Instance.MonetizationSelectItem("PreLevelBoosterLimestone");
        }
    }

    public void OnColorBombBoosterClicked()
    {
        // Tutorial handling matches the line-bomb handler, in both modes.
        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.COLORBOMB)
        {
            if (TutorialPrelevel.Instance.State != TutorialPrelevel.TutorialPreLevelState.ACTIVATED)
            {
                TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.WAIT_BOOSTER_ACTIVATION;
            }
            else
            {
                return;
            }
        }
        else if (TutorialPrelevel.Instance.IsHandActive)
        {
            return;
        }

        int LevelBoosterUnlocked = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        
        // Same lock flow with threshold 35.
        int unlockGoalLevelId = 35;
        if (LevelBoosterUnlocked < unlockGoalLevelId)
        {
            SoundManager.Instance.PlaySFX("button_locked");
            GenericDialog genericDialog = DialogBuilder.CreateDialog(DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;
            genericDialog.SetMessageWithText("Play level " + unlockGoalLevelId + " to unlock.");
            genericDialog.SetNeutralAction(() =>
            {
                
            });
        }
        else
        {
            SoundManager.Instance.PlaySFX("button");
            ViewHandler.Instance.Show("BoosterInfoPanel");
            BoosterScreen boosterDialogScreen = (BoosterScreen)ViewHandler.Instance.GetActiveView();
            boosterDialogScreen.UpdateDisplay("PreLevelBoosterMagicDust");

            AnalyticsManager.Instance.MonetizationSelectItem("PreLevelBoosterMagicDust");
        }
    }

    public void OnMoreMovesBoosterClicked()
    {       
        // The counter and activation flag are read only for the debug log; opening the panel
        // depends solely on IsMoreMovesAvailableAtLevel.
        int moreMovesCounter = MoreMovesUtil.GetMoreMovesCounterOfLevel(levelToPlay);
        bool isMoreMovesActivated = MoreMovesUtil.IsMoreMovesActivated();
        Debug.Log("MoreMovesClicked: moves " + moreMovesCounter + ", activated " + isMoreMovesActivated);

        bool isMoreMovesAvailableAtLevel = MoreMovesUtil.IsMoreMovesAvailableAtLevel(levelToPlay);
        // When more moves are unavailable at this level, the tap does nothing, with no locked
        // sound or dialog.
        if (isMoreMovesAvailableAtLevel)
        {
            SoundManager.Instance.PlaySFX("button");
            ViewHandler.Instance.Show("BoosterInfoPanel");
            BoosterScreen boosterDialogScreen = (BoosterScreen)ViewHandler.Instance.GetActiveView();
            boosterDialogScreen.UpdateDisplay("PreLevelBoosterMoves");

            AnalyticsManager.Instance.MonetizationSelectItem("PreLevelBoosterMoves");
        }
    }

    private void SetFalsePreBoosters()
    {
        // Sets every pre-level booster button's activation status to false.
        for (int i = 0; i < preBoosterButtons.Length; i++)
        {
            preBoosterButtons[i].UpdateActivationStatus(false);
        }
    }
}
