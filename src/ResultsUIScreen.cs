/*
 * End-of-level results screen. Start plays the popup sound and runs ProcessGameResult, which
 * branches on whether the level was passed to set the analytics result, the complete or fail view,
 * the music, the buttons and the high score badge. Showing it makes it non-cancelable and picks
 * the online or offline friend pane. Leaving through Hide reports the level end, records tutorial
 * completion and then loads the world map from OnHideEvent; retrying opens the level briefing
 * above this screen, and its play callback reports the level end and loads the game scene.
 */
using UnityEngine;
using System.Collections;

public class ResultsUIScreen : View
{
    public const string RESULTS_SCORE_KEY = "RESULTS_SCORE_KEY";
    /// <summary>
    /// A last unlocked level at or below this value hides both friend panes.
    /// </summary>
    private const int FRIENDSVIEW_MINLEVEL_KEY = 2;

    [SerializeField] private UIStarRating starRating;
    [SerializeField] private LocalizedLabel levelResultLabel;
    [SerializeField] private UIButton continueButton;
    [SerializeField] private UIButton retryButton;
    [SerializeField] private UISprite continueButtonLabel;
    [SerializeField] private Color continueLabelTint;
    [SerializeField] private UIButton exitLevelButton;
    [SerializeField] private UILabel scoreLabel;
    [SerializeField] private ResultsToggleView resultsToggleView;
    [SerializeField] private ResultsViewPopulator resultsViewPopulator;
    [SerializeField] private GameObject highScoreLabelView;
    [SerializeField] private UIButton facebookButton;
    [SerializeField] private GameObject onlineFriendScrollView;
    [SerializeField] private GameObject offlineFriendScrollView;

    [HideInInspector]
    public int highscore;
    /// <summary>
    /// Scene loaded when the hide event fires; both this initializer and HandleNextLevelTransition
    /// set the world map.
    /// </summary>
    private string sceneToLoad = "LevelWorldMap";

    // Use this for initialization
    private void Start()
    {
        SoundManager.Instance.PlaySFX("mainPopUp_in");
        ProcessGameResult();
    }

    public void ConnectToFacebook()
    {
        // The button stays disabled while login is pending and is enabled again on either result;
        // only success switches to the online pane.
        facebookButton.isEnabled = false;
        SocialInitialization.Instance.FacebookLogin((bool success) => {

            if (success)
            {
                SwitchFriendPaneView(true);
            }

            facebookButton.isEnabled = true;

        }, PELRODORAnalytics.FbLoginScreen.LevelSummaryScreen);
    }

    public void SwitchFriendPaneView(bool isOnline)
    {
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        // At last unlocked level 2 neither pane is shown; at level 3 with isOnline true the online
        // pane is shown and the offline one hidden.
        if (lastUnlockedLevel <= FRIENDSVIEW_MINLEVEL_KEY)
        {
            offlineFriendScrollView.SetActive(false);
            onlineFriendScrollView.SetActive(false);
        }
        else
        {
            onlineFriendScrollView.SetActive(isOnline);
            offlineFriendScrollView.SetActive(!isOnline);
        }
    }

    // ResultsView Buttons
    public void OnQuitButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button");

        Hide();
        
        continueButton.enabled = false;
    }

    private void HandleNextLevelTransition()
    {
        int TUTORIAL_LEVEL_INDEX = 1;

        int nextLevelToGo = LevelProgressionManager.Instance.GetCurrentLevel() + 1;

        // With current level 1 the next level is 2, so the tutorial-played flag is saved; with
        // current level 0 it is not.
        if (nextLevelToGo > TUTORIAL_LEVEL_INDEX)
        {
            PlayerPrefs.SetInt("HAS_PLAYER_PLAYED_TUTORIAL_PREFS", 1);
        }
        
        sceneToLoad = "LevelWorldMap";

    }

    public void OnPlayAgainButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button");

        SoundManager.Instance.StopLoopSFX("score_counter");
        // When the player lacks hearts, nothing happens beyond the out-of-hearts panel that
        // CanPlay opens.
        if (CanPlay())
        {
            OpenLevelBriefingScreen();
            CrossPromotionUtil.IsIngameRetry = true;
        }
    }

    // logic that will be performed on presentation of result UI
    private void ReportEndLevel()
    {
        // Only a passed level sends level-complete analytics; a failed level reports nothing from
        // this method.
        if(GameEndHandler.Instance.HasPassedLevel())
        {
            LevelProgressionManager.Instance.ReportAnalyticsAndFeeds();

            if (AnalyticsManager.IsReleaseBuild)
            {
                AnalyticsManager.Instance.GetAnalytics().PELRODORLevelComplete();

                int level = LevelProgressionManager.Instance.GetCurrentLevel();
                int shuffleCountInThisLevel = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SHUFFLE_COUNT);
                AnalyticsManager.Instance.GetAnalytics().ShufflePerLevel(level, shuffleCountInThisLevel);

                // shake count
                int shakeCall = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SHAKE_USE_COUNTER);
                AnalyticsManager.Instance.GetAnalytics().ShakeUsed(shakeCall);

                // shake success count
                int shakeSuccessCall = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SHAKE_FILLED_COUNTER);
                AnalyticsManager.Instance.GetAnalytics().ShakeUsed(shakeSuccessCall);
            }

        }
    }

    private void StartGame()
    {
        // Preloaded world map chapters are unloaded before switching to the game scene.
        WorldMapLoader.Instance.UnloadPreloadedChapters();
        LoadingManager.LoadScene("GameScene");
    }

    private void OpenLevelBriefingScreen()
    {
        // This screen moves to the hiding layer while the briefing is open, and
        // OnLevelObjectiveHideCallback restores it if the briefing closes without playing.
        SetToHidingLayer(true);

        ViewHandler.Instance.Show("LevelBriefingScreenPanel");
        LevelObjectiveScreen levelObjScreen = (LevelObjectiveScreen)ViewHandler.Instance.FindActiveView("LevelBriefingScreenPanel");

        if (levelObjScreen != null)
        {
            // move below the briefing screen
            GetComponent<UIPanel>().depth = levelObjScreen.GetComponent<UIPanel>().depth - 1;
            levelObjScreen.SetInGameAction(OnLevelObjectivePlayCallback, OnLevelObjectiveHideCallback);
        }
    }

    private void OnLevelObjectivePlayCallback()
    {
        // Reports the level end before loading the game scene, as Hide does on the exit path.
        ReportEndLevel();

        StartGame();
    }

    private void OnLevelObjectiveHideCallback()
    {
        SetToHidingLayer(false);
    }

    public void SetGoldAnim(bool firstTimeFlag)
    {
        starRating.ActivateGoldRewardAnim(firstTimeFlag);
    }

    public void SetGoldBarVisibility(bool active)
    { 
        starRating.SetGoldSpriteVisibility(active); 
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();

        // The screen cannot be cancelled, and the friend pane follows the current login state.
        SetCancelable(false);
        SwitchFriendPaneView(PPLSDK.IsLoggedIn);
    }

    public override void Hide()
    {
        SoundManager.Instance.PlaySFX("popup_out");
        SoundManager.Instance.StopLoopSFX("score_counter");

        // Reporting and the tutorial flag run before base.Hide, whose hide event then loads
        // sceneToLoad.
        ReportEndLevel();
        HandleNextLevelTransition();
        base.Hide();
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();

        LoadingManager.LoadScene(sceneToLoad);
    }

    public void UpdateScore(int roundScore)
    {
        // On a failed level the star rating receives 0 instead of roundScore.
        if (GameEndHandler.Instance.HasPassedLevel())
        {
            StartCoroutine(starRating.AddScore(roundScore));
        }
        else
        {
            StartCoroutine(starRating.AddScore(0));
        }
    }

    public void ProcessGameResult()
    {
        // The volume is read before StopBGM; the win intro and win music play only when it was
        // above 0, with the music then at volume 0.6 and fading in.
        float originalBGMVolume = SoundManager.Instance.BGMVolume;

        if (GameEndHandler.Instance.HasPassedLevel())
        {
            GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.RESULT, GravityAnalyticsKeys.STATUS_SUCCESS);

            resultsToggleView.ShowCompleteView();

            SoundManager.Instance.StopBGM();
            if (originalBGMVolume > 0)
            {
                SoundManager.Instance.PlaySFX("level_win_intro");
                SoundManager.Instance.BGMVolume = 0.6f;
                SoundManager.Instance.PlayBGM("level_win", fadeIn: true, crossFadeTime: 7.46f);
            }

            levelResultLabel.FormatText("LEVEL_HEADER_STRING", LevelProgressionManager.Instance.GetCurrentLevel());

            // deactivate retry button until lvl 4
            if (LevelProgressionManager.Instance.GetCurrentLevel() <= 3)
            {
                retryButton.gameObject.SetActive(false);
            }

            scoreLabel.gameObject.SetActive(true);

			// The badge shows only when the score beats highscore; an equal score does not count.
			if (highscore < GamePlayMetrics.Instance.GetScore())
			{
				ToggleHighScoreView(true);
			}
			else {
				ToggleHighScoreView(false);
			}

            // success particle effect on the screen
            ParticleHandler.Instance.PlayParticle("ConfettiParticle", null, true, 0f);
        }
        else
        {
            GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.RESULT, GravityAnalyticsKeys.STATUS_FAIL);
            resultsToggleView.ShowFailView();


            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlayBGM("level_fail", fadeIn: false);
           

            levelResultLabel.FormatText("LEVEL_HEADER_STRING", LevelProgressionManager.Instance.GetCurrentLevel());
            // On failure the continue button is removed and the populator fills the fail view for
            // the current level.
            continueButton.gameObject.SetActive(false);
            resultsViewPopulator.UpdateFailView(LevelProgressionManager.Instance.GetCurrentLevel());


            AnalyticsManager.Instance.LevelDesignLevelFailed();
            AnalyticsManager.Instance.LevelDesignObjectiveCount();
        }
    }

    private IEnumerator DelayShowContinueButton(float time)
    {
        // After the given number of seconds, the continue button is enabled and its label tinted
        // white.
        yield return new WaitForSeconds(time);
        continueButton.isEnabled = true;
        continueButtonLabel.color = Color.white;
    }

	public void ToggleHighScoreView(bool value)
	{
		highScoreLabelView.SetActive(value);

	}

    private bool CanPlay()
    {
        // Without enough hearts, the out-of-hearts panel is shown and initialized, taken as the
        // active view right after Show, and the caller is told not to play.
        if (ProfileDataSystem.Instance.HasEnoughHearts())
            return true;

        ViewHandler.Instance.Show("OutofHeartsPanel");
        OutOfHeartsScreen outOfHeartScreen = (OutOfHeartsScreen)ViewHandler.Instance.GetActiveView();
        outOfHeartScreen.Initialize();
        return false;
    }
}
