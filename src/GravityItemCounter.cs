/*
 * Counts a value toward an end, either down from start to zero or up from start to limit,
 * depending on whether start is at least limit. The Setup overloads set limit, start and a message
 * from level, limit or objective data. UpdateCurrentValue and SetCurrentValue move the value,
 * clamp it and call PassedLimit when the end is reached. PassedLimit posts an objective-update
 * event on each call but fires onLimitReached only once per reset.
 */
using UnityEngine;
using GravityCore;

public class GravityItemCounter : MonoBehaviour
{
	public delegate void LimitReached();

	[SerializeField] float limit;
	[SerializeField] bool countDown = true;
	[SerializeField] float start;
	[SerializeField] string limitReachedMessage;
	[SerializeField] float current;
	/// <summary>
	/// Unclamped twin of current that skips UpdateCurrentValue deltas while the game is in its stop
	/// state; SetCurrentValue overwrites it directly.
	/// </summary>
	float inputCurrent;
    public LimitReached onLimitReached;
    protected bool finished;

    private void Awake()
    {
		Reset();
    }

    protected void Reset()
	{
        // The direction is derived here, so the serialized countDown value is overwritten.
        countDown = start >= limit;
        current = start;
        inputCurrent = start;
        finished = false;
    }

    // Setup
    public void Setup(GravitySimpleLevelData data)
	{
		// Limit and start are equal, so these counters count down from the limit amount to zero.
		SetLimits(data.GetLimitAmount(), data.GetLimitAmount());
		limitReachedMessage = ((LimitType)data.GetLimitType()) + " limit reached. ";
		Reset();
    }
		
	// Setup
	public void Setup(GravityLimitsData.LimitData data)
	{
		SetLimits(data.limitValue, data.limitValue);
		limitReachedMessage = ((LimitType)data.limitType) + " limit reached. ";
		Reset();
    }

	// Setup
	public void Setup(GravityObjectivesData data)
	{
		// Starting at 0 with a target above 0 makes the counter count up to the target; a target
		// of 0 or less makes start at least limit, so it counts down from 0 and already sits at
		// its end.
		SetLimits(data.target, 0);
		ObjectiveType type = (ObjectiveType)data.type;
        string message = "Objective Achieved!";
        if (type == ObjectiveType.TARGET_SCORE)
        {
            message = "Target Score Achieved!";
        }
        else if (type == ObjectiveType.DESTROY_BLOCKER)
        {
            message = "Target Obstacles Destroyed!";
        }
        else if (type == ObjectiveType.COLLECT_CUBES)
        {
            message = "Cubes Collected!";
        }
        limitReachedMessage = message;
		Reset();
    }

	// Query Limit
	public float Limit { get { return limit; } }
	
    // Query Limit
	public int LimitInt { get { return (int) limit; } }

    // Query Current
    public float Current { get { return current; } }

    // Query Current
    public int CurrentInt { get { return (int) current; } }

    // Query Current
    public int InputCurrentInt { get { return (int) inputCurrent; } }

    // Query Start
    public float Start { get { return start; } }

    // Query Start
    public int StartInt { get { return (int) start; } }

    // query the eventual finish status
    public bool Finished { get { return finished; } }

	// query countdown flag
	public bool Countdown { get { return countDown; } }

    // query limit reached message
    public string LimitReachedMessage { get { return limitReachedMessage; } }

	// set limit
	public void SetLimits(float limit, float start)
	{
		this.limit = limit;
		this.start = start;
		this.countDown = (start >= limit);
		current = start;
		inputCurrent = start;
		finished = false;
	}

	// set start; clear current accordingly
	public void SetStartValue(float start)
	{
		this.start = start;
		this.countDown = (start >= limit);
		current = start;
		inputCurrent = start;
        finished = false;
    }

	// CurrentValue will either go up or down, depending on the countdown
	public virtual void UpdateCurrentValue ()
	{
        // A zero delta changes nothing but reruns the end check, which can fire PassedLimit if the
        // value is already at its end.
        UpdateCurrentValue(0);
    }

	// CurrentValue will either go up or down, depending on the countdown
	public virtual void UpdateCurrentValue (int delta)
	{
        UpdateCurrentValue(delta * 1.0f);
	}

	// CurrentValue will either go up or down, depending on the countdown
	public virtual void UpdateCurrentValue (float delta)
	{
		bool limitReached = false;
		if (countDown)
		{
			current -= delta;

            if (!IsGameStopped())
            {
                inputCurrent -= delta;
            }

            // Counting down finishes at zero, not at limit. For example, current 2 minus 5 gives
            // -3, which is clamped to 0, and the end is reached, while inputCurrent drops by the
            // full 5 if the game is running.
            limitReached = (current <= 0);
			if (current < 0)
			{
				current = 0;
			}
		}
		else
		{
			current += delta;

            if (!IsGameStopped())
            {
                inputCurrent += delta;
            }

            // Counting up with limit 10, current 8 and delta 5 gives 13, which is clamped to 10,
            // and the end is reached.
            limitReached = (current >= limit);
			if (current > limit)
			{
				current = limit;
			}
		}

		if (limitReached)
		{
			PassedLimit ();
		}
	}

    public virtual void SetCurrentValue(float newValue)
    {
        // Both values are replaced even while the game is stopped, unlike in UpdateCurrentValue.
        current = newValue;
        inputCurrent = newValue;
        bool limitReached = false;

        if (countDown)
        {
            // As in UpdateCurrentValue, a count-down finishes at zero.
            limitReached = (current <= 0);
            if (current < 0)
            {
                current = 0;
            }
        }
        else
        {
            limitReached = (current >= limit);
            if (current > limit)
            {
                current = limit;
            }
        }

        if (limitReached)
        {
            PassedLimit();
        }
    }

	// ACTUAL LIMIT REACHED
	void PassedLimit ()
	{
        // The event is posted before the finished check, so every call that reaches the end posts
        // it. The callback runs only once until Reset, SetLimits or SetStartValue clears finished.
        EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_OBJECTIVE);
        if (finished)
        {
            return;
        }

        finished = true;
        if (this.onLimitReached != null)
        {
            this.onLimitReached.Invoke();
        }
    }

    private bool IsGameStopped()
    {
        // Requires GamePlayManager's instance and state machine to exist whenever a value is
        // updated with a delta.
        return GamePlayManager.Instance.StateMachine.InStopGameState();
    }
}
