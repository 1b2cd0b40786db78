/*
 * Handles the End state. On entry it hides the HUD, pauses without a panel, and posts the
 * booster-return and level-ended events. It then waits two seconds on a CountdownTimer before
 * calling StartGameEndProcessing. That method branches on whether the level was passed: a pass
 * shows results, saves the score and advances level progression, while a fail shows the heart
 * panel and only records the score. Both paths then report quest, balancing, difficulty and
 * cross-promotion data.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_End : MonoBehaviour, AbstractStateMachine.IStateFunctions
{
	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	private CountdownTimer gravityTimer = null;
	
	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 		
		EventBroadcaster.Instance.PostEvent (EventNames.GAME_HUD_HIDE);
		GamePauseHandler.Instance.SetPauseWithoutPanel(true,false,false);

		EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_RETURN_BOOSTER);
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_LEVEL_ENDED);

		// The timer is created and given its 2s duration only once, and later entries reuse it.
		if(gravityTimer == null) {
			GameObject gTimer = new GameObject("endTimer");
		    gTimer.transform.parent = this.transform;
		    gravityTimer = gTimer.AddComponent<CountdownTimer>();
		    gravityTimer.SetupTimer(2.0f);
		}

		// While TimerEnabled is true the timer is left alone, so re-entering the state
		// mid-countdown does not queue a second start.
		if(!gravityTimer.TimerEnabled) {
		    gravityTimer.onTimerEnded = StartGameEndProcessing;
		    gravityTimer.StartTimer();
		}

	}
	
	public void UpdateState(System.Enum state)  { }
	public void EndState(System.Enum oldState, System.Enum newState) { }

	public void StartGameEndProcessing()
	{
		if( GameEndHandler.Instance.HasPassedLevel() ) {
			// The results panel is shown first because ProcessScoreSaving looks it up among the
			// active views.
			ViewHandler.Instance.Show("ResultsUIPanel");
			ProcessScoreSaving();
			UpdateLevelData();
			ProcessLevelTransition();
		}
		else {
			ViewHandler.Instance.Show("HeartAnimPanel");
			UpdateLevelData();
		}

		GamePlayMetrics.Instance.SaveQuestMetrics();
		  
		Balancing.BalanceMetricsHandler.Instance.ProcessGameEndMetrics();

		LevelDifficulty.LevelDifficultyHandler.Instance.ProcessGameEnd();

		CrossPromotionUtil.UpdateLevelInterval();

		if(QuestsManager.Instance != null) {
			QuestsManager.Instance.ReportQuestProgress(LevelProgressionManager.Instance.GetCurrentLevel());
		}
	}
	
	void ProcessScoreSaving() 
	{
		int currLevelNum = LevelProgressionManager.Instance.GetCurrentLevel();
			
		int score = GamePlayMetrics.Instance.GetScore();
		ResultsUIScreen results = (ResultsUIScreen)ViewHandler.Instance.FindActiveView("ResultsUIPanel");

		GameObject userProgressHandler = GameObject.Find("UserProgressHandler");
		// The highscore is set only when both the scene object and its controller exist. Otherwise
		// results keeps whatever highscore it already had.
		bool isUserProgressInit = ( ( userProgressHandler != null ) && ( UserProgressHandler.GetInstance().Controller != null ) );

		if(isUserProgressInit) {
			results.highscore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(currLevelNum);
		}

		bool isThreeStar = LevelProgressionManager.Instance.HasAchievedThreeStar(score);
		
		// Three stars plays the gold animation. Otherwise the gold bar shows if this level's
		// threeStars reward is available, and if not, both are turned off.
		if(isThreeStar) {
			results.SetGoldAnim(true);
		}
		else if(ProfileDataSystem.Instance.IsRewardAvailable("threeStars",currLevelNum)) {
			results.SetGoldBarVisibility(true);
		}
		else {
			results.SetGoldAnim(false);
			results.SetGoldBarVisibility(false);
		}
		
		results.UpdateScore(score);
	}
	
	void ProcessLevelTransition()
	{
		if( GameEndHandler.Instance.HasPassedLevel() ) {
			LevelProgressionManager.Instance.ReportCheckedPointerFinished();
			ProfileDataSystem.Instance.AddHeart(1);
			LevelProgressionManager.Instance.ReportLevelCompleted();
		}
		else {
			LevelProgressionManager.Instance.ChangeLevelPointersToUnlockedLevel();
		}
	}

	void UpdateLevelData()
	{
		int score = GamePlayMetrics.Instance.GetScore();
		LevelProgressionManager.Instance.UpdateLevelScore(score);
	}

	void OnDestroy() {
	}

}
