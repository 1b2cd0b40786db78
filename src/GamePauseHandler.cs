/*
 * Pauses and resumes gameplay by stopping hints, collectible hints, gravity elements, game rules
 * and the state machine together, then posting bomb-sound and booster pause events. Awake stores
 * the component as the shared instance; the static Initialize must run after it to inject the hint
 * handlers and state machine and subscribe to the two pause events. Three entry points differ in
 * what they show: SetPauseGame opens the pause panel, SetPauseGameByBooster opens the tutorial
 * panel, and SetPauseWithoutPanel shows nothing. SetPauseGame and SetPauseWithoutPanel share a
 * nesting counter so subsystems resume only when every pause has been released, while the booster
 * path ignores it. Losing app focus or being paused by the OS also requests a pause.
 */
using UnityEngine;

public class GamePauseHandler : MonoBehaviour
{
    /// <summary>
    /// These keys are read from the incoming booster event and copied into a fresh Parameters for
    /// the booster event and the tutorial screen.
    /// </summary>
    private const string BOOSTER_NAME_KEY = "boosterName";
    private const string BOOSTER_EVENT_NAME_KEY = "boosterEventName";
    private const string IS_TRIGGERED_KEY = "isTriggered";

    HintHandler hintHandler;
	GameplayStateMachine stateMachine;
    CollectibleHintHandler collectibleHintHandler;

    /// <summary>
    /// Raised on each accepted pause and lowered on each unpause while paused; after two pauses it
    /// is 2, the first unpause leaves it at 1 and resumes nothing, and the second reaches 0 and
    /// resumes.
    /// </summary>
    private int pausingObjects;

    /// <summary>
    /// Inspector flag that stops OS pause and focus loss from pausing the game.
    /// </summary>
    [SerializeField]
    private bool debugRemovePause;

    static GamePauseHandler sharedInstance = null;
    public static GamePauseHandler Instance
    {
        get
        {
            return sharedInstance;
        }
    }

    void Awake()
    {
        // Overwritten by whichever instance wakes last.
        sharedInstance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Dereferences sharedInstance without a check, so Awake must already have run; each call
    /// subscribes the events again.
    /// </summary>
    public static void Initialize(HintHandler hintHandler, CollectibleHintHandler collectibleHintHandler, GameplayStateMachine stateMachineInstance)
    {
        sharedInstance.hintHandler = hintHandler;
        sharedInstance.collectibleHintHandler = collectibleHintHandler;
		sharedInstance.stateMachine = stateMachineInstance;
        sharedInstance.InitializeEvents();
    }

    public static void Destroy()
    {
        // Clears only the static reference and observers; the component itself is not destroyed.
        if (sharedInstance != null)
        {
            sharedInstance.RemoveEvents();
            sharedInstance = null;
        }
    }

    private void InitializeEvents()
    {
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_PAUSE_TRIGGERED, PauseGameTriggered);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_PAUSE_TRIGGERED_BY_BOOSTER, PauseTriggeredByBooster);
    }

    private void RemoveEvents()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_PAUSE_TRIGGERED);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_PAUSE_TRIGGERED_BY_BOOSTER);
    }

    public void PauseGameTriggered(Parameters parameters)
    {
        // A missing pause key reads as false, so the event is treated as a resume request.
        bool pauseValue = parameters.GetBoolExtra(GameHudScreen.PAUSE_KEY, false);
        SetPauseGame(pauseValue);
    }

    public void PauseTriggeredByBooster(Parameters parameters)
    {
        bool pauseValue = parameters.GetBoolExtra(GameHudScreen.PAUSE_KEY, false);
        SetPauseGameByBooster(pauseValue, parameters);
    }

    void OnApplicationPause(bool pauseState)
    {
        LandaRen.TutorialHandler tutorialHandler = LandaRen.TutorialHandler.Instance;

        // Only entering the background pauses; returning does not resume, so the player leaves the
        // pause panel manually. While the current level's tutorial is incomplete, no pause
        // happens.
        if (pauseState && !debugRemovePause)
        {
            if (!tutorialHandler.HasTutorial())
            {
                SetPauseGame(true);
            }
            else if (tutorialHandler.IsTutorialCompleted(tutorialHandler.GetLevel()))
            {
                SetPauseGame(true);
            }
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        LandaRen.TutorialHandler tutorialHandler = LandaRen.TutorialHandler.Instance;

        // Same tutorial rule as OnApplicationPause, applied when focus is lost.
        if (!focusStatus && !debugRemovePause)
        {
            if (!tutorialHandler.HasTutorial())
            {
                SetPauseGame(true);
            }
            else if (tutorialHandler.IsTutorialCompleted(tutorialHandler.GetLevel()))
            {
                SetPauseGame(true);
            }
        }
    }

    public void SetPauseGame(bool pause)
    {
        // Only this setter guards against a missing state machine; the others assume Initialize
        // has run.
        if (stateMachine == null)
        {
            Debug.Log("Null state machine");
            return;
        }


        if (pause)
        {
            // A refused pause leaves the counter untouched and shows no panel.
            if (stateMachine.AllowPause())
            {
                pausingObjects++;
                GamePlayManager.Instance.TouchCancelled();
                GamePlayManager.Instance.IsFadeOut = true;
                hintHandler.SetPauseState(pause);
                hintHandler.StopHintTimer();
                collectibleHintHandler.Pause();
                
                // Gravity elements are paused only by the first pause of a nested run; game rules
                // and the state machine are paused on every one.
                if (pausingObjects <= 1)
                {
                    GravityElementHandler.Instance.Pause();
                }
                GameRules.Instance.Pause();
                stateMachine.PauseGame();
                ViewHandler.Instance.Show("PausePanel");
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PAUSE_BOMB_SFX);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_PAUSE);
            }
        }
        else if (!pause && stateMachine.InPausedState())
        {
            pausingObjects--;
            // Using <= means a count driven below zero still triggers the resume.
            if (pausingObjects <= 0)
            {
                hintHandler.SetPauseState(pause);
                hintHandler.ClearHintList();
                hintHandler.ResumeHintTimer();

                collectibleHintHandler.UnPause();
                GravityBlockerUtils.HideTouchHint(GamePlayManager.Instance.GetBlockerHandler().GetBlockers());

                GravityElementHandler.Instance.Resume();
                
                GameRules.Instance.UnPause();

                // Counterpart of the IsFadeOut set when pausing.
                GamePlayManager.Instance.IsFadeIn = true;
                stateMachine.ResumeGame();
                EventBroadcaster.Instance.PostEvent(EventNames.ON_UNPAUSE_BOMB_SFX);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_UNPAUSE);
            }
        }
    }

    /// <summary>
    /// Does not touch pausingObjects, so a booster resume restarts everything immediately
    /// regardless of other outstanding pauses.
    /// </summary>
    public void SetPauseGameByBooster(bool pause, Parameters parameter)
    {
        Debug.Log("SetPauseGameByBooster");
        string boosterName = parameter.GetStringExtra(BOOSTER_NAME_KEY, string.Empty);
        string boosterEvent = parameter.GetStringExtra(BOOSTER_EVENT_NAME_KEY, string.Empty);
        bool isTriggered = parameter.GetBoolExtra(IS_TRIGGERED_KEY, false);

        Parameters triggerParameters = new Parameters();
        triggerParameters.PutExtra(BOOSTER_NAME_KEY, boosterName);
        triggerParameters.PutExtra(BOOSTER_EVENT_NAME_KEY, boosterEvent);
        triggerParameters.PutExtra(IS_TRIGGERED_KEY, isTriggered);

        if (pause)
        {
            if (stateMachine.AllowPause())
            {
                GamePlayManager.Instance.TouchCancelled();
                // The booster's own event, named by the incoming parameters, is posted before the
                // subsystems pause; the resume branch posts it again with the same parameters.
                EventBroadcaster.Instance.PostEvent(boosterEvent, triggerParameters);
                hintHandler.SetPauseState(pause);
                hintHandler.StopHintTimer();

                collectibleHintHandler.Pause();

                GravityElementHandler.Instance.Pause();
                GameRules.Instance.Pause();
                stateMachine.PauseGame();
                ViewHandler.Instance.Show("TutorialPanel");
                // Assumes the tutorial panel just shown is the active view and a TutorialScreen;
                // otherwise the cast throws.
                TutorialScreen tutorialScreen = (TutorialScreen)ViewHandler.Instance.GetActiveView();
                tutorialScreen.Initialize(triggerParameters);
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PAUSE_BOMB_SFX);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_PAUSE);
            }
        }
        else if (!pause && stateMachine.InPausedState())
        {
            EventBroadcaster.Instance.PostEvent(boosterEvent, triggerParameters);
            hintHandler.SetPauseState(pause);
            hintHandler.ResumeHintTimer();

            collectibleHintHandler.UnPause();

            GravityElementHandler.Instance.Resume();

            GameRules.Instance.UnPause();
            stateMachine.ResumeGame();

            GravityBlockerUtils.HideTouchHint(GamePlayManager.Instance.GetBlockerHandler().GetBlockers());


            EventBroadcaster.Instance.PostEvent(EventNames.ON_UNPAUSE_BOMB_SFX);
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_UNPAUSE);
        }
    }

    /// <summary>
    /// Counts pauses like SetPauseGame but shows no panel and neither cancels touch nor sets the
    /// fade flags. delayedPause makes the first pause use DelayedPause for gravity elements;
    /// isOpenFromPause keeps the state machine paused on the final resume while everything else
    /// restarts.
    /// </summary>
    public void SetPauseWithoutPanel(bool pause, bool delayedPause = false, bool isOpenFromPause = false)
    {
        if (pause)
        {
            if (stateMachine.AllowPause())
            {
                pausingObjects++;
                hintHandler.SetPauseState(pause);
                hintHandler.StopHintTimer();
                collectibleHintHandler.Pause();
                if (pausingObjects <= 1)
                {
                    if (delayedPause)
                    {
                        GravityElementHandler.Instance.DelayedPause();
                    }
                    else
                    {
                        GravityElementHandler.Instance.Pause();
                    }
                }
                GameRules.Instance.Pause();
                stateMachine.PauseGame();
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PAUSE_BOMB_SFX);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_PAUSE);
            }
        }
        else if (!pause && stateMachine.InPausedState())
        {
            pausingObjects--;
            if (pausingObjects <= 0)
            {
                hintHandler.SetPauseState(pause);
                hintHandler.ResumeHintTimer();

                collectibleHintHandler.UnPause();
                GravityElementHandler.Instance.Resume();

                GameRules.Instance.UnPause();
                if (!isOpenFromPause)
                {
                    stateMachine.ResumeGame();
                }
                GravityBlockerUtils.HideTouchHint(GamePlayManager.Instance.GetBlockerHandler().GetBlockers());

                EventBroadcaster.Instance.PostEvent(EventNames.ON_UNPAUSE_BOMB_SFX);
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_UNPAUSE);
            }
        }
    }

    public bool IsPaused()
    {
        // Reports the state machine's state, not the pausingObjects count.
        return stateMachine.InPausedState();
    }
}
