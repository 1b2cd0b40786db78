/*
 * Drives the level's scroll through a list of area positions. On initialization it jumps the
 * scroll area and blockers to the last position, then after a delay, or a tutorial timer, moves
 * them to the first. Each later background-scroll trigger advances one position. Every move posts
 * its target to the blocker area, halves vertical gravity during the move and restores it in the
 * finish callback. Progress is shared through GamePlayVariables, and booster pause and unpause are
 * forwarded to the mover.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GravityInGame;
using LandaRen;

public class ScrollableBackground : PausableObject
{
    [SerializeField]
    private Vector3[] scrollPositions;
    [SerializeField]
    private GravityMover scrollArea;
    [SerializeField]
    private float speed = 1f;

    /// <summary>
    /// Index of the area last scrolled to; currentScrollArea is kept one higher.
    /// </summary>
    private int areaIndex = 0;
    private List<GameObject> scrollObjectList;
    /// <summary>
    /// Holds -y - 5 for each position; for example, y = 10 gives -15. NextArea publishes the entry
    /// as currentScrollY.
    /// </summary>
    private List<float> bgScrollY;
    /// <summary>
    /// Countdown that Update uses to run NextArea once it reaches zero.
    /// </summary>
    private float timerToNextArea = 0;
    private bool nextAreaDelayed = false;

    // Use this for initialization
    void Awake()
    {
        // GetComponentInChildren also checks this object itself.
        if (scrollArea == null)
        {
            scrollArea = GetComponentInChildren<GravityMover>();
        }

        areaIndex = 0;
        nextAreaDelayed = false;

        // Observers are registered here and removed by event name in OnDestroy.
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_INITIALIZATION_DONE, StartSetup);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_TUTORIALSCROLL, InitialTutorialMovement);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_BACKGROUNDSCROLL, TriggerNextArea);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_PAUSE, this.Pause);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_UNPAUSE, this.UnPause);

        GamePlayVariables.currentScrollArea = 1;
        if (scrollPositions != null)
            GamePlayVariables.maxScrollArea = scrollPositions.Length;
        else
            GamePlayVariables.maxScrollArea = 1;

        // Precompute y positions for each background element
        bgScrollY = new List<float>();
        for (int i = 0; i < scrollPositions.Length; i++)
        {
            Vector3 scrollValue = scrollPositions[i];
            bgScrollY.Add(-scrollValue.y - 5);
        }
    }

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_BACKGROUNDSCROLL);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_INITIALIZATION_DONE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_TUTORIALSCROLL);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_PAUSE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_UNPAUSE);
    }

    /// <summary>
    /// Runs NextArea once when the countdown reaches zero; NextArea may rearm it.
    /// </summary>
    public void Update()
    {
        if (nextAreaDelayed)
        {
            timerToNextArea -= Time.deltaTime;
            if (timerToNextArea <= 0f)
            {
                nextAreaDelayed = false;
                NextArea();
            }
        }
    }

    /// <summary>
    /// Resets hints and the shuffle timer at once but defers NextArea by 0.1 seconds through
    /// Update.
    /// </summary>
    public void TriggerNextArea()
    {
        GamePlayManager.Instance.GetHintHandler().ForceResetHint();
        GamePlayManager.Instance.GetHintHandler().ResetShuffleTimer();

        timerToNextArea = 0.1f;
        nextAreaDelayed = true;
    }

    public void NextArea()
    {
        // With no moves left, the scroll does not happen; without a limits object, moves don't
        // block it.
        if ( GameRules.Instance.GetLimits() != null )
        {
            int movesLeft = GameRules.Instance.GetLimits().MovesLeft;
            if ( movesLeft <= 0 )
            {
                return;
            }
        }

        // While touch input is delayed, NextArea retries every second.
        if (GameInput.TouchDelayed)
        {
            timerToNextArea = 1f;
            nextAreaDelayed = true;
            return;
        }


        // Increment our index counter
        areaIndex++;
        // The index is incremented before this check. With 3 positions, two calls move to indexes
        // 1 and 2, and a third sets areaIndex to 3 and returns without scrolling.
        if (areaIndex >= scrollPositions.Length)
        {
            return;
        }

        // Remove Area dividers
        GravityBlockerUtils.RemoveLevelDividers();

        // Stays true until OnMovementEnd clears it.
        GamePlayVariables.IsScrolling = true;
        // The area number is 1-based, so areaIndex 1 becomes area 2.
        GamePlayVariables.currentScrollArea = areaIndex + 1;
        Debug.Log("NextArea " + GamePlayVariables.currentScrollArea);

        Vector3 scrollPos = scrollPositions[areaIndex];
        GamePlayVariables.currentScrollY = bgScrollY[areaIndex];

        // Trigger the blocker area to scroll along with us
        Parameters scrollParams = new Parameters();
        scrollParams.PutExtra("x", scrollPos.x);
        scrollParams.PutExtra("y", scrollPos.y);
        scrollParams.PutExtra("z", scrollPos.z);
        scrollParams.PutExtra("speed", speed);
        scrollParams.PutExtra("areaIndex", areaIndex);
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, scrollParams);

        // Lower our gravity effect
        Physics2D.gravity = new Vector2(GamePlayVariables.gravity.x, GamePlayVariables.gravity.y / 2);

        // Start movement
        scrollArea.onMoveFinished = OnMovementEnd;
        GravityBlockerUtils.PreLevelScrollSetup(GamePlayVariables.currentScrollArea);
        // The finish callback is set before movement starts here.
        scrollArea.StartMoving(scrollPos, speed);

        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_SCROLLING);
    }

    /// <summary>
    /// Returns the live list, so changes made by a caller also affect NextArea.
    /// </summary>
    public List<float> GetBgScrollY()
    {
        return bgScrollY;
    }

    public void StartSetupForTutorial()
    {
    }

    /// <summary>
    /// Jumps straight to the last position without animating, adds the GamePlayManager object to
    /// what the mover carries, and sets ReturnGravity as the finish callback until a move replaces
    /// it. Without a tower tutorial, the initial move starts 1.5 seconds later; otherwise it starts
    /// only through InitialTutorialMovement.
    /// </summary>
    public void StartSetup()
    {
        GamePlayVariables.maxScrollArea = scrollPositions.Length;

        if (scrollPositions != null && scrollPositions.Length > 0)
        {
            // Position our scroll area to the last position
            Vector3 scrollPos = scrollPositions[scrollPositions.Length - 1];

            Parameters scrollParams = new Parameters();
            scrollParams.PutExtra("x", scrollPos.x);
            scrollParams.PutExtra("y", scrollPos.y);
            scrollParams.PutExtra("z", scrollPos.z);
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_BLOCKERSCROLL_SETUP, scrollParams);

            scrollArea.transform.position = scrollPos;
            scrollArea.AddToMoveObjects(GamePlayManager.Instance.gameObject);
            scrollArea.SyncMoveObjectPositions();
        }

        // set the finish command
        scrollArea.onMoveFinished = ReturnGravity;

        // No need to wait for the initial movement if we're doing a tower tutorial
        if (!TutorialHandler.Instance.HasTowerTutorial())
        {
            // Invoke finds the method by its name string, so renaming InitialMovement stops this
            // call without a compile error.
            Invoke("InitialMovement", 1.5f);
        }
    }

    public void InitialMovement()
    {
        StartInitialMovement(speed);
    }

    /// <summary>
    /// Creates a child timer object on each call and runs OnTutorialDelayEnd after 2.5 seconds.
    /// </summary>
    public void InitialTutorialMovement()
    {
        CountdownTimer timer = new GameObject("tutorialTimer").AddComponent<CountdownTimer>();
        timer.transform.parent = transform;

        if (timer != null)
        {
            timer.onTimerEnded = OnTutorialDelayEnd;
            timer.SetupTimer(2.5f);
            timer.StartTimer();
        }
        else
        {
            OnTutorialDelayEnd();
        }
    }

    public void OnTutorialDelayEnd()
    {
        // The tutorial variant passes one sixteenth of the speed to both the blocker scroll and
        // the background mover.
        StartInitialMovement(speed / 16f);
    }

    /// <summary>
    /// Moves to scrollPositions[0] and sends z as 0 with the current areaIndex. Here onMoveFinished
    /// is assigned after StartMoving.
    /// </summary>
    private void StartInitialMovement(float initialSpeed)
    {
        Debug.Log("StartInitialMovement");

        GamePlayVariables.IsScrolling = true;
        Vector3 scrollPos = scrollPositions[0];

        // Trigger the blocker area to scroll along with us
        Parameters scrollParams = new Parameters();
        scrollParams.PutExtra("x", scrollPos.x);
        scrollParams.PutExtra("y", scrollPos.y);
        scrollParams.PutExtra("z", 0);
        scrollParams.PutExtra("speed", initialSpeed);
        scrollParams.PutExtra("areaIndex", areaIndex);
        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, scrollParams);

        // Lower our gravity effect
        Physics2D.gravity = new Vector2(GamePlayVariables.gravity.x, GamePlayVariables.gravity.y / 2);

        // Start movement
        scrollArea.StartMoving(scrollPos, initialSpeed);
        scrollArea.onMoveFinished = OnInitialMovementEnd;
    }

    /// <summary>
    /// Without any tutorial, the game proceeds directly to its proper state.
    /// </summary>
    public void OnInitialMovementEnd()
    {
        GamePlayVariables.IsScrolling = false;
        ReturnGravity();

        if (!TutorialHandler.Instance.HasTutorial())
        {
            ToGameIntro();
        }
    }

    public void ToGameIntro()
    {
        GamePlayManager.Instance.StateMachine.GameProper();

        EventBroadcaster.Instance.PostEvent(EventNames.ON_INGAME_START);
    }

    /// <summary>
    /// Runs the post-scroll blocker setup, announces the end of scrolling, restores gravity, clears
    /// IsScrolling, then resets the hint (with argument 4) and the shuffle timer.
    /// </summary>
    public void OnMovementEnd()
    {
        GravityBlockerUtils.PostLevelScrollSetup(GamePlayVariables.currentScrollArea);

        EventBroadcaster.Instance.PostEvent(EventNames.INGAME_SCROLLING_END);

        ReturnGravity();

        GamePlayVariables.IsScrolling = false;

        GamePlayManager.Instance.GetHintHandler().QuickResetHint(4f);
        GamePlayManager.Instance.GetHintHandler().ResetShuffleTimer();
    }

    /// <summary>
    /// Syncs the carried objects' positions before restoring full gravity.
    /// </summary>
    public void ReturnGravity()
    {
        scrollArea.SyncMoveObjectPositions();
        Physics2D.gravity = GamePlayVariables.gravity;
    }

    /// <summary>
    /// Also pauses the mover, so a scroll stops with the booster pause.
    /// </summary>
    public override void Pause()
    {
        base.Pause();
        scrollArea.Pause();
    }

    public virtual void UnPause()
    {
        base.UnPause();
        scrollArea.UnPause();
    }

};
