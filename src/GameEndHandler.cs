/*
 * Decides how a level ends by reacting to broadcast events: reaching the goals marks the level
 * passed and shows the outro, while hitting the game limit opens the out-of-moves panel or
 * detonates remaining bombs unless the objectives are already complete. Two more events force a
 * pass or a fail and override the score before showing the outro. A single instance is created by
 * Initialize, which subscribes to all five events through the private constructor. Destroy
 * unsubscribes and drops the instance, so the next Initialize starts with every flag false.
 */
using UnityEngine;

public class GameEndHandler
{
    /// <summary>
    /// Passed to ShowOutro in place of a goal message when the outcome is forced.
    /// </summary>
    public const string OUTRO_FORCECOMPLETE_STRING = "OUTRO_FORCECOMPLETE_STRING";
    public const string OUTRO_FORCEFAIL_STRING = "OUTRO_FORCEFAIL_STRING";

    /// <summary>
    /// Set true by a goal or a forced pass and false by a limit or a forced fail; the limit
    /// handlers read it to ignore failure after a win.
    /// </summary>
    private bool passedLevel;
    private bool forceFail;
    private bool forceComplete;
    /// <summary>
    /// Private, so only Initialize builds an instance, and its observers are registered as soon as
    /// it exists.
    /// </summary>
    GameEndHandler()
    {
        InitializeEvents();
    }

    static GameEndHandler sharedInstance = null;
    public static GameEndHandler Instance
    {
        get
        {
            return sharedInstance;
        }
    }

    public bool ForcedFail
    {
        get
        {
            return forceFail;
        }
    }

    public bool ForcedComplete
    {
        get
        {
            return forceComplete;
        }
    }

    public static void Initialize()
    {
        // A second Initialize keeps the existing instance and its flags instead of subscribing
        // again.
        if (sharedInstance == null)
        {
            sharedInstance = new GameEndHandler();
        }
    }

    public static void Destroy()
    {
        if (sharedInstance != null)
        {
            // Unsubscribes before clearing the reference; RemoveObserver is given only the event
            // name, not the handler.
            sharedInstance.RemoveEvents();
            sharedInstance = null;
        }
    }

    public bool HasPassedLevel()
    {
        return passedLevel;
    }

    private void InitializeEvents()
    {
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED, GoalsAchieved);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMELIMIT_REACHED, GameLimitsReached);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMELIMIT_REACHED_WITH_BOMBS, GameLimitsReachedWithBombs);
        EventBroadcaster.Instance.AddObserver(EventNames.ON_COMPLETE_LEVEL_CHEAT, OnForceCompleteLevel);
        EventBroadcaster.Instance.AddObserver(EventNames.ON_FAIL_LEVEL_CHEAT, OnForceFailLevel);
    }

    private void RemoveEvents()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_GAMELIMIT_REACHED);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_GAMELIMIT_REACHED_WITH_BOMBS);
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_COMPLETE_LEVEL_CHEAT);
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_FAIL_LEVEL_CHEAT);
    }

    private void GoalsAchieved(Parameters parameters)
    {
        // An out-of-moves panel still open when the goals arrive is hidden before the outro is
        // shown.
        if (ViewHandler.Instance.IsViewExisting("OutOfMovesPanel"))
        {
            var view = ViewHandler.Instance.FindActiveView("OutOfMovesPanel");
            OutOfMovesScreen viewInstance = (OutOfMovesScreen)view;
            viewInstance.Hide();
        }
		Debug.Log("EndGameHandler - Goals Achieved");
		
		// Falls back to "Goal Achieved" when the event carries no "message" extra.
		string message = parameters.GetStringExtra("message", "Goal Achieved");
        passedLevel = true;
        GamePlayManager.Instance.ShowOutro(message);
    }

    private void GameLimitsReachedWithBombs(Parameters parameters)
    {

        // ignore failure if level is already passed
        if (GameRules.Instance.GetObjectives().CheckComplete(false) || HasPassedLevel())
        {
            return;
        }

        // Gives the bomb handler a zero result delay and a failed-level flag before any explosion,
        // after cancelling the active touch.
        GamePlayManager.Instance.GetBombHandler().ShowResultDelay = 0;
        GamePlayManager.Instance.GetBombHandler().IsLevelPass = false;
        int limit = parameters.GetIntExtra("bombCount", 0);
        GamePlayManager.Instance.TouchCancelled();
        if (GamePlayManager.Instance.GetBombHandler().GetBombCount() > 0)
        {
            GamePlayManager.Instance.GetBombHandler().ExplodeAllBombs();
        }
    }

    private void GameLimitsReached(Parameters parameters)
    {
		Debug.Log("GameLimitsReached");
        // Touch is disabled before the early return, so input stays off even when the level
        // already counts as passed.
        GameInput.AllowTouch = false;

        if (GameRules.Instance.GetObjectives().CheckComplete(false) || HasPassedLevel())
        {
            return;
        }

        passedLevel = false;

        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();

        ViewHandler.Instance.Show("OutOfMovesPanel");
        // Assumes the panel just shown is the active view; if it is not an OutOfMovesScreen, the
        // cast throws InvalidCastException.
        OutOfMovesScreen view = (OutOfMovesScreen)ViewHandler.Instance.GetActiveView();
        view.UpdateDisplay(GameRules.Instance.GetLimits().LimitsName);
        view.MarkAsEndGame();

        // With a last unlocked level of 29 or more the sun dial and timer run; with 28 or less the
        // add-moves panel is set up instead.
        if (lastUnlockedLevel >= 29)
        {
            view.ShowSunDial();

            // Start Timer
            view.StartOutOfMoveTimer();
        }
        else
        {
            view.SetMovesAddPanelFirstFail();
        }
    }

    /// <summary>
    /// forceFail is never reset on this instance, so ForcedFail stays true until Destroy and a
    /// fresh Initialize.
    /// </summary>
    private void OnForceFailLevel()
    {
		passedLevel = false;
        forceFail = true;
        GamePlayMetrics.Instance.OverrideScore(0);
        GamePlayManager.Instance.ShowOutro(OUTRO_FORCEFAIL_STRING);
    }

    private void OnForceCompleteLevel()
    {
        passedLevel = true;
        forceComplete = true;
        // The score becomes exactly the three-star requirement, e.g. a threeStar of 5000 gives a
        // final score of 5000.
        int threeStarScore = GamePlayManager.Instance.ScoreReqData.threeStar;
        GamePlayMetrics.Instance.OverrideScore(threeStarScore);
        GamePlayManager.Instance.ShowOutro(OUTRO_FORCECOMPLETE_STRING);
    }
}
