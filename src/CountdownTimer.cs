/*
 * Counts a float down by frame time and calls a callback once when it goes below zero. SetupTimer
 * stores the length, StartTimer copies it into the running value and arms the countdown, and
 * Update subtracts frame time only while armed and not paused.
 */
using UnityEngine;
using GravityCore;

public class CountdownTimer : PausableObject {

    [SerializeField]
    private float duration;
    [SerializeField]
    private float timer;
    private bool timeractive;


    public delegate void TimerEnded();
    public TimerEnded onTimerEnded;

    void Awake()
    {
        timeractive = false;
    }

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (timeractive && !IsPaused)
        {
            timer -= Time.deltaTime;

            // The flag is cleared before the callback so it fires once per start; a zero duration
            // fires on the first Update, once the value turns negative.
            if (timer < 0)
            {
                timeractive = false;

                //call timer ended
                if (onTimerEnded != null)
                {
                    onTimerEnded();
                }
            }
        }
	}

    public void SetupTimer(float duration)
    {
        this.duration = duration;
    }

    public void StartTimer()
    {
        timer = duration;
        timeractive = true;
    }

    public void StopTimer()
    {
        timeractive = false;
    }

    public void ResumeTimer()
    {
        // Continues from the remaining value without reloading the duration.
        timeractive = true;
    }

    public bool TimerEnabled
    {
        get
        {
            return timeractive;
        }
    }

    public int GetTimeDuration
    {
        get
        {
            // Truncates toward zero, so 2.9 seconds left reads as 2 and an expired −0.3 reads as
            // 0.
            return (int)timer;
        }
    }

    public float Duration
    {
        get
        {
            return duration;
        }
    }


}
