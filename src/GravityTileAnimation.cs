/*
 * Plays a tile's wing animations through a small state machine built on GravityAnimatedCube. In
 * NOTHING, Update counts down a random delay and then starts a timed idle. When a timed animation
 * ends, TimedAnimationEnded picks the next state: a hint rolls into an idle, and most other
 * animations return to the random wait. Touch hints are untimed and last until they are reset or
 * stopped. All of this halts while the parent GravityElement reports paused.
 */
using System;
using UnityEngine;

public class GravityTileAnimation : GravityAnimatedCube
{
	// this is for the two balloon like objects on this script
	[SerializeField] GravityFlipper flipper;

	/// <summary>
	/// FLYING and DEAD must stay the last two members, because TimedAnimationEnded tests state
	/// &gt;= FLYING.
	/// </summary>
	public enum GravityCubeAnimState {
		NOTHING,
		IDLING,
		HINTING,
		FALLING,
		TOUCHHINTING,
		FLYING,
		DEAD
	}


	GravityElement cubeObject;
	GravityCubeAnimState state = GravityCubeAnimState.NOTHING;

	/// <summary>
	/// In NOTHING this is the time left before the next idle; otherwise it holds the length of the
	/// animation just started.
	/// </summary>
	float    animTimer;
	[SerializeField] float minIdleTime = 3;
	[SerializeField] float maxIdleTime = 10;
	[SerializeField] float idleAnimTime = 3;
	[SerializeField] float hintAnimTime = 3;

	public void Awake()
	{
		Initialize();
		Stop();
	}

	public void Start () 
	{
		PlayNothing();
		// Until this runs, cubeObject is null and Update skips the pause check.
		cubeObject = gameObject.transform.parent.gameObject.GetComponent<GravityElement>();
	}

	public void PlayNothing ()
	{
		animTimer = UnityEngine.Random.Range(minIdleTime, maxIdleTime);
		state = GravityCubeAnimState.NOTHING;
	}

	void Update () 
	{
		if (cubeObject != null && cubeObject.IsPaused)
			return;

		base.Update();

		if (state == GravityCubeAnimState.NOTHING) 
		{
			animTimer -= Time.deltaTime;
			if (animTimer <= 0)
			{
				PlayIdleAnimations();
			}
		}
	}

	public override void TimedAnimationEnded() {
		if (allowLogging)
			Debug.Log("gravitytile - TimedAnimationEnded");

		Stop();

		animTimer = 0;

		// Only FLYING or DEAD pass this test, since they are the highest enum values.
		if (state >= GravityCubeAnimState.FLYING)
		{
			state = GravityCubeAnimState.DEAD;
		}
			
			
		// A finished hint goes straight into an idle, and a finished touch hint leaves the state
		// as it is. Every other state restarts the random wait.
		if (state == GravityCubeAnimState.HINTING) 
		{
			PlayIdleAnimations();
		}
		else if (state ==  GravityCubeAnimState.TOUCHHINTING) 
		{
			// Do nothing!
		}
		else 
		{
			PlayNothing();
		}
	}

	[ContextMenu("Play Idle")]
	public void PlayIdleAnimations()
	{
		if (allowLogging)
			Debug.Log("gravity tile - PlayIdleAnimations");

		int rand = UnityEngine.Random.Range(0, 99);
		int ind = 0;
		animTimer = idleAnimTime;


		// The integer Random.Range excludes 99, so rand is 0 to 98. An even value such as 42 picks
		// animation 0, and an odd one such as 17 picks animation 3.
		ind = rand % 2 == 0 ? 0 : 3; // this decides it play left right wing or single wing
		PlayAnimationTimed(ind, animTimer, true, WING_IDLE);
		state = GravityCubeAnimState.IDLING;
	}

	[ContextMenu("Play Hint")]
	public void PlayHintAnimations()
	{	
		animTimer = hintAnimTime;
		PlayAnimationTimed(1, hintAnimTime, true, WING_IDLE);
		state = GravityCubeAnimState.HINTING;
	}

	[ContextMenu("Play Touch Hint")]
	public void PlayTouchHintAnimations(float startTime = 0)
	{
		PlayAnimationUnTimed(2, startTime, true, WING_IDLE);
		state = GravityCubeAnimState.TOUCHHINTING;
	}

	[ContextMenu("Reset Touch Hint")]
	public void ResetTouchHintAnimation()
	{
		// resetting the touch hint animation also brings it to its initial position, use it when you need to use the hint right away
		ResetAnimation(2);
		state = GravityCubeAnimState.NOTHING;
	}

	[ContextMenu("Stop Touch Hint")]
	public void StopTouchHintAnimation()
	{
		StopSpecificAnimation(2);
	}

	[ContextMenu("Play Fly")]
	public void PlayFlyingAnimations()
	{
		const float flyAnimTime = 3;
		animTimer = flyAnimTime;
		PlayAnimationTimed(0, flyAnimTime, true, WING_FLY);
		state = GravityCubeAnimState.FLYING;
	}

	[ContextMenu("Play Fall")]
	public void PlayFallingAnimations()
	{
		if (allowLogging)
			Debug.Log("PlayFallingAnimations");

		const float flyAnimTime = 5;

		animTimer = flyAnimTime;
		PlayAnimationTimed(0, flyAnimTime, true, WING_FLY);
		// This uses the FLYING state like PlayFlyingAnimations, but it runs five seconds and sets
		// the base class's falling flag.
		playingFallingAnimation = true;
		state = GravityCubeAnimState.FLYING;
	}

	public void StopCurrentAnimationToIdle()
	{
	}

	// --------------- FLIPPER STUFF -----------------
	public void Flip ()
	{
		// this is used for the end
		if (flipper != null)
			flipper.Flip();
	}

	public void UnFlip ()
	{
		if (flipper != null)
			flipper.UnFlip();
	}

	// called when the flip has been finished at the target position
	public void OnFlipEnd ()
	{
		PlayNothing();
	}

	public void ResetScale ()
	{
		animationBody.transform.localScale = Vector3.one;
	}
}
