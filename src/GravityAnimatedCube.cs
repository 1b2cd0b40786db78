/*
 * Plays named clips on a body Animation and, optionally, on each wing Animation, choosing body
 * clips by index into a serialized name list. Untimed plays only start the clip. Timed plays also
 * arm a countdown that Update decrements; when it runs out, TimedAnimationEnded stops everything
 * and tucks the wings. OnAnimationEnd requeues the body clip while that countdown runs, so a timed
 * clip repeats until its time is up. Pause freezes the body clip by setting its speed to zero, and
 * UnPause restores the saved speed.
 */
using System;
using UnityEngine;
using GravityCore;

public class GravityAnimatedCube : PausableObject
{
	public const int IDLE_INDEX = 0;
	public const int HINT_INDEX = 1;
	public const int TOUCH_HINT_INDEX = 2;
	public const int IDLESQUASH_INDEX = 3;
	public const int IDLEFLIP_INDEX = 4;

	public const string WING_FLY = "dragon_flying_wingonly";
	public const string WING_IDLE = "dragon_idle_wings";

    [SerializeField]
    private string[] animationNames;
    [SerializeField]
    protected Animation animationBody;
    [SerializeField]
    private Animation[] animationWings;
    [SerializeField]
    private GameObject tuckedWing;
    [SerializeField]
    private GameObject extendWing;

    private string prePauseAnimName;

    private float prePauseSpeed;

    private bool timedAnimation;
    private float timer;

    public bool allowLogging;

	public bool playingFallingAnimation;

    private int lastAnimIdxPlayed = -1;



    // Use this for initialization
    void Start () 
	{

	}

    /// <summary>
    /// Stops playback, clears the timed state and the saved pause name, and shows the tucked wing
    /// object.
    /// </summary>
    public void Initialize()
    {
        Stop();
        prePauseAnimName = String.Empty;
        timedAnimation = false;
        timer = 0;
        TuckWings();
    }

    // Update is called once per frame
    public void Update () 
	{
        if (timedAnimation)
        {
            timer -= Time.deltaTime;
            // Uses less-than-or-equal, so a time of zero or less ends the play on the first
            // Update.
            if (timer <= 0)
            {
                timedAnimation = false;
                TimedAnimationEnded();
            }
        }
	}

    //Wing Tuck
    private void TuckWings()
    {
        extendWing.SetActive(false);
        tuckedWing.SetActive(true);
    }

    private void ExtendWings()
    {
        extendWing.SetActive(true);
        tuckedWing.SetActive(false);
    }

    public void PlayAnimationUnTimed(int animIdx, float startTime = 0f, bool animateSecond = false, string anim2 = "dragon_idle_wings") {
		
        // Indices at or past the name list length are ignored.
        if (animIdx >= animationNames.Length)
        {
            return;
        }

        if (allowLogging)
        {
            Debug.Log("Play animation untimed");
        }


        // Only anim2 decides which wing object shows: the idle wing clip name shows the tucked
        // wing and any other name shows the extended wing, even when animateSecond is false.
        if (anim2 == WING_IDLE)
        {
            TuckWings();
        }

        else
        {
            ExtendWings();
        }

        // Stop runs after the wing swap and before the new clip starts; while
        // playingFallingAnimation is set it does nothing.
        Stop();

        AnimationClip clip = animationBody.GetClip(animationNames[animIdx]);
        if (clip != null) {
            lastAnimIdxPlayed = animIdx;
            timedAnimation = false;
            animationBody.clip = clip;
            // Seeks the clip to startTime, in seconds, before Play, so playback can begin partway
            // through.
            animationBody[clip.name].time = startTime;
            animationBody.Play();

            if (animateSecond)
            {
                foreach (Animation wing in animationWings)
                {
                    // Each wing switches to the anim2 clip from its own clip list.
                    AnimationClip b = wing.GetClip(anim2);
                    wing.clip = b;
                    wing.Play();
                }
            }
        }
    }

    public void PlayAnimationTimed(int animIdx, float time, bool animateSecond = false, string anim2 = "dragon_idle_wings")
    {
        if (animIdx >= animationNames.Length)
        {
            return;
        }

        if (allowLogging)
        {
            Debug.Log("Play animation Timed: animIdx " + animIdx + ", time " + time);
        }


        if (anim2 == WING_IDLE)
        {
            TuckWings();
        }

        else
        {
            ExtendWings();
        }

        Stop();
        
        AnimationClip clip = animationBody.GetClip(animationNames[animIdx]);
        if (clip != null) {
            lastAnimIdxPlayed = animIdx;
            // timer is the total play time in seconds; Update ends the play when it runs out, and
            // OnAnimationEnd requeues the clip while it is still positive.
            timedAnimation = true;
            timer = time;
            animationBody.clip = clip;
            animationBody.Play();

            if (animateSecond)
            {
                foreach (Animation wing in animationWings)
                {
                    AnimationClip b = wing.GetClip(anim2);
                    wing.clip = b;
                    wing.Play();
                }
            }
        }
    }

    public void Stop()
    {

		// While the falling flag is set, body and wings keep playing; this also makes Initialize
		// and TimedAnimationEnded leave them running.
		if (playingFallingAnimation) { return; }

        animationBody.Stop();
        foreach (Animation wing in animationWings) {
            wing.Stop();
        }

        if (allowLogging)
        {
            Debug.Log("Stop");
        }

    }

    public void ResetAnimation(int animIdx)
    {
        AnimationClip clip = animationBody.GetClip(animationNames[animIdx]);
        // Rewinds the clip to its start and samples it, so the first pose is applied at once.
        animationBody.animation.Rewind(clip.name);
        animationBody.Sample();
    }

    public void StopSpecificAnimation(int animIdx)
    {
        if (allowLogging)
        {
            Debug.Log("StopSpecificAnimation " + animIdx);
        }
        AnimationClip clip = animationBody.GetClip(animationNames[animIdx]);
        // Stops only this body clip by name; the wings stop too unless the falling flag is set.
        animationBody.Stop(clip.name);

		if (!playingFallingAnimation) {
	        foreach (Animation wing in animationWings)
	        {
	            wing.Stop();
	        }
		}

    }

    public Animation GetAnimBody()
    {
        Animation anim = animationBody;
        return anim;
    }

    public String[] GetAnimationString()
    {
        return animationNames;
    }

    public void StopToIdle()
    {
        if (allowLogging)
        {
            Debug.Log("StopToIdle");
        }
        timer = 0;
        timedAnimation = false;
        // Clears the timer first, then plays the idle clip for 2 seconds with the wings tucked and
        // the idle wing clip on every wing.
        PlayAnimationTimed(IDLE_INDEX, 2f, true, WING_IDLE);
    }

    /// <summary>
    /// Overridable; Update calls it once, when a timed play's countdown expires.
    /// </summary>
    public virtual void TimedAnimationEnded()
    {
        if (allowLogging)
        {
            Debug.Log("TimedAnimationEnded");
        }
        Stop();
        TuckWings();
    }

    public void Hide() 
	{
        gameObject.SetActive(false);
    }

    public void OnAnimationEnd()
    {
        // Requeues the current body clip only during a timed play that has time left, which makes
        // a timed clip repeat.
        if (timedAnimation && timer > 0)
        {
            animationBody.PlayQueued(animationBody.clip.name);
        }
    }

    public void OnFlipEnd()
    {
        Stop();
    }

    public override void Pause()
    {
        base.Pause();
        // Speed zero holds the current frame; the clip name and speed are saved for UnPause, which
        // reads them back.
        prePauseAnimName = animationBody.clip.name;
        prePauseSpeed = animationBody[prePauseAnimName].speed;
        animationBody[prePauseAnimName].speed = 0f;
    }

    public override void UnPause()
    {
        base.UnPause();
        animationBody[prePauseAnimName].speed = prePauseSpeed;
    }

}
