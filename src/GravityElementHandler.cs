/*
 * Keeps a singleton registry of gravity pieces and drives them as a group: it turns physics off
 * and on for all of them, pauses and resumes them with the game, shakes those low enough, and
 * reports whether any are still moving. A CountdownTimer on the same object times the short global
 * physics pause started by StartGravityEffectsPause. Separately, Update runs two chained timers
 * that wait 0.1 s, halve world gravity for a requested time, and then restore it. GetZLayer maps
 * height to depth, so higher pieces get a z nearer FRONT_Z_LAYER.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class GravityElementHandler : MonoBehaviour {	
	private static GravityElementHandler instance = null;

	private List<GravityElement> elementsList;

	/// <summary>
	/// True between PauseGravity and ResumeGravity; while it holds, new registrations are
	/// physics-paused and ApplyRandomForces does nothing.
	/// </summary>
	private bool globalKinematic = false;

	// Effects are paused to slow simulation
    [SerializeField]
    private CountdownTimer effectsTimer;
    [SerializeField]
    private float effectsPauseTime = 1.0f;

    // Reduce gravity for a while when touch one Element
    private float pausedPhysicsTimer = 0.0f;
    /// <summary>
    /// A 0.1 s lead-in before gravity is halved; Update counts it down before pausedPhysicsTimer.
    /// </summary>
    private float prePauseDelayTimer = 0f;

	public static float BACK_Z_LAYER = -10f;
	public static float FRONT_Z_LAYER = -12f;
	public static float LOWEST_Y = -6f;
	public static float HIGHEST_Y = 6f;
	public static float MAX_SHAKE_Y = 2.5f;
	/// <summary>
	/// Replaced in Start by (FRONT - BACK) / (HIGHEST - LOWEST) = (-12 - -10) / (6 - -6), about
	/// -0.1667 z per unit of height.
	/// </summary>
	private static float zPerY = 0.01f;

	public static GravityElementHandler Instance
	{
		get {return instance;}
	}
	
	void Awake ()
	{
		// The most recently awakened handler becomes Instance.
		instance = this;
		elementsList = new List<GravityElement>();

		// The timer component on this object replaces any serialized reference and gets
		// effectsPauseTime as its duration.
		effectsTimer = transform.GetComponent<CountdownTimer>();
		effectsTimer.SetupTimer(effectsPauseTime);
	}

	void Start()
	{
		zPerY = (FRONT_Z_LAYER - BACK_Z_LAYER) / (HIGHEST_Y - LOWEST_Y);
	}
	
	/// <summary>
	/// The else-if makes the two timers sequential: pausedPhysicsTimer does not count down while
	/// the lead-in is still running.
	/// </summary>
	void Update() {
		if (prePauseDelayTimer > 0)
		{
			prePauseDelayTimer -= Time.deltaTime;
			if (prePauseDelayTimer <= 0)
			{
				ApplyPausePhyiscsDelay();
			}
		}else if (pausedPhysicsTimer > 0)
		{
			pausedPhysicsTimer -= Time.deltaTime;
			if (pausedPhysicsTimer <= 0)
			{
				this.ResumePhysicsDelayed();
			}			
		}
	}

	public static void AdjustZLayer(GravityElement ge)
	{
		float z = GetZLayer(ge);
        ge.SetZLayer(z);
	}

	/// <summary>
	/// Linear depth by local y: y -6 gives -10, y 0 gives -11 and y 6 gives -12; values outside
	/// that range extrapolate.
	/// </summary>
	public static float GetZLayer(GravityElement ge)
	{
        Debug.Log("GetZLayer " + ge.name);
        Vector3 pos = ge.transform.localPosition;
        // Calculate difference from back Z
        float distFromBackZ = (pos.y - LOWEST_Y) * zPerY;
        float z = BACK_Z_LAYER + distFromBackZ;
        return z; 
	}

	public List<GravityElement> Elements
	{
		get {return elementsList;}
	}

	public int Count
	{
		get {return elementsList.Count;}
	}	

	/// <summary>
	/// Duplicates are ignored. A piece added while globalKinematic is set is made kinematic at once
	/// to match the others.
	/// </summary>
	public void AddGravityElement(GravityElement gravityObject)
	{
		if (elementsList.Contains(gravityObject))
			return;
		
		elementsList.Add(gravityObject);		

		if (globalKinematic)
			gravityObject.PausePhysics();
	}
	
	public void RemoveGravityElement(GravityElement gravityObject)
	{
        // The list check covers calls made after this handler's OnDestroy set the list to null.
        if (elementsList != null && gravityObject != null)
		    elementsList.Remove(gravityObject);
	}

	public void PauseGravity()
	{
		this.globalKinematic = true;
		
		for (int i = 0; i < elementsList.Count; i++)
		{		
			elementsList[i].PausePhysics();
		}
	}
	
	public void ResumeGravity()
	{
		this.globalKinematic = false;

		for (int i = 0; i < elementsList.Count; i++)
		{
			elementsList[i].ResumePhysics();
		}
		
	}
	
    public void Pause()
    {
    	// While scrolling, the pieces are left running, but the effects timer is paused either
    	// way.
    	if (!GravityInGame.GamePlayVariables.IsScrolling) {
			for (int i = 0; i < elementsList.Count; i++) {			
				elementsList[i].Pause();			
				}
    		}

		effectsTimer.Pause();
    }

    public void DelayedPause(){
    	// Started by name so Resume can stop it by name.
    	StartCoroutine ("PauseDelay");
    } 
    // Waits until no element is moving any more before pausing
    IEnumerator PauseDelay(){
		while(HasMovingElements())
			yield return null;
		
		this.Pause();
    }

    public void Resume()
    {	
		// Stopping PauseDelay first keeps a pending delayed pause from firing after the game
		// resumes; only pieces that are currently paused get unpaused.
		StopCoroutine ("PauseDelay");
		
    	for (int i = 0; i < elementsList.Count; i++)
    	{
    		GravityElement ge = elementsList[i];
    		if (ge != null)
    		{
    			if (ge.IsPaused) {
    				ge.UnPause();
                }
    		}
    	}

		effectsTimer.UnPause();
    }

    
	public void ApplyRandomForces()
	{
		if (!this.globalKinematic)
		{
			for (int i = 0; i < elementsList.Count; i++)
			{
                if (elementsList[i] == null)
                {
                    Debug.Log("Element null: " + i);
                    continue;
                }
				// Only pieces below MAX_SHAKE_Y (2.5) are pushed.
				if (elementsList[i].transform.localPosition.y < MAX_SHAKE_Y)
					elementsList[i].ApplyRandomForce();
			}
		}
	}

	/// <summary>
	/// Physics stays off for effectsPauseTime seconds, and the timer's end callback resumes it.
	/// </summary>
	public void StartGravityEffectsPause() {
		this.PauseGravity();
		effectsTimer.onTimerEnded = EndEffectsPause;
		effectsTimer.StartTimer();
	}

	public void EndEffectsPause()
	{
		this.ResumeGravity();
	}

	void OnDestroy()
	{
		elementsList.Clear();
		elementsList = null;
	}

	/// <summary>
	/// Stops at the first piece whose x or y speed reaches minVelocity; pieces without a body are
	/// skipped.
	/// </summary>
	public bool HasMovingElements(float minVelocity = 0.1f)
	{
		bool hasCubesMoving = false;

		for (int i = 0; i < elementsList.Count; i++)
		{
			GravityElement item = elementsList[i];
			if (item.Body != null)
			{
				Vector2 vel = item.Body.velocity;
				if (Mathf.Abs(vel.x) >= minVelocity || Mathf.Abs(vel.y) >= minVelocity)
				{
					hasCubesMoving = true;
					break;
				}
			}
		}	

		return hasCubesMoving;
	}

	/// <summary>
	/// The timer is only extended, never shortened. If no slow period is running, the 0.1 s lead-in
	/// starts first. Example: with the timers idle, a delay of 2 gives 0.1 s of normal gravity and
	/// then about 2 s at half gravity.
	/// </summary>
	public void PausePhysicsDelayed(float delay)
	{
		if (GamePlayManager.Instance == null)
			return;

		if (pausedPhysicsTimer < delay)
		{
			if (pausedPhysicsTimer <= 0)
			{
				prePauseDelayTimer = 0.1f;
			}
			pausedPhysicsTimer = delay;
		}
	}

	void ApplyPausePhyiscsDelay()
	{
		if (prePauseDelayTimer <= 0)
		{
			// Halves the configured gravity rather than the current value, so repeated calls do
			// not compound: (0, -9.81) becomes (0, -4.905).
			Physics2D.gravity = new Vector2(GravityInGame.GamePlayVariables.gravity.x, 
				GravityInGame.GamePlayVariables.gravity.y / 2.0f);
		}
	}

	public void ResumePhysicsDelayed() {
		if (GamePlayManager.Instance == null)
			return;

		// Restores gravity only once the slow period has expired, so outside calls made during it
		// do nothing.
		if (pausedPhysicsTimer <= 0)
		{
			Physics2D.gravity = GravityInGame.GamePlayVariables.gravity;
		}
	}

	/// <summary>
	/// True during the lead-in or the slow period.
	/// </summary>
	public bool CheckPhysicsDelayed()
	{
		if (pausedPhysicsTimer > 0 || prePauseDelayTimer > 0)
			return true;

		return false;
	}
}
