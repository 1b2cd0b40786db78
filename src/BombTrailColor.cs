/*
 * Sends a colour trail from a start point to a target. The mover tweens the object there over
 * TRAIL_DURATION, and the vortex fade and scale, ring and splash tweens get that same start delay
 * so they play on arrival. Update spawns the particle system at the current transform on the frame
 * the base timer first crosses TRAIL_DURATION. The base timer then ends the run, and EndExplosion
 * does nothing here.
 */
using UnityEngine;
using GravityParticles;

public class BombTrailColor : BombExplosionFx
{
	private const float TRAIL_DURATION = 0.5f;
	
	[SerializeField]
	private GameObject targetObject;
	
	// vortex bottom effect
	[SerializeField]
	private GravityTweenMover mover;		//the vortex move to its target
	[SerializeField]
	private GravityTweenRotation vortexRotator;  // rotator for the vortex
	[SerializeField]
	private GravityTweenFader vortexFader;  //fader for the vortex
	[SerializeField]
	private GravityTweenScaler vortexScaler; //scaler for the vortex
	
	// at the end
	[SerializeField]
	private GravityTweenScaler splash1Scaler;
	[SerializeField]
	private GravityTweenFader splash1Fader;
	[SerializeField]
	private GravityTweenScaler splash2Scaler;
	[SerializeField]
	private GravityTweenFader splash2Fader;
	[SerializeField]
	private GravityTweenScaler ring1Scaler;
	[SerializeField]
	private GravityTweenFader ring1Fader;
	[SerializeField]
	private GravityTweenScaler ring2Scaler;
	[SerializeField]
	private GravityTweenFader ring2Fader;
	[SerializeField]
	private GravityParticleSystem gParticles;
	
	
	private Vector3 target;
	
	
	/// <summary>
	/// The target must be stored before StartExplosion, because MoveToTarget reads it.
	/// </summary>
	public void SetTarget(Vector3 newTarget, Vector3 startPos)
	{
		target = newTarget;
		StartExplosion(startPos);
	}
	
	
	public override void StartExplosion(Vector3 position)
	{
		gameObject.transform.position = position;
		MoveToTarget();
		
		// The delays are set before the matching start calls. The rotator and mover get no delay,
		// so the vortex spins and travels during the trail.
		vortexFader.SetStartDelay(TRAIL_DURATION);
		vortexScaler.SetStartDelay(TRAIL_DURATION);
		ring1Scaler.SetStartDelay(TRAIL_DURATION);
		ring2Scaler.SetStartDelay(TRAIL_DURATION);
		ring1Fader.SetStartDelay(TRAIL_DURATION);
		ring2Fader.SetStartDelay(TRAIL_DURATION);
		splash1Scaler.SetStartDelay(TRAIL_DURATION);
		splash2Scaler.SetStartDelay(TRAIL_DURATION);
		splash1Fader.SetStartDelay(TRAIL_DURATION);
		splash2Fader.SetStartDelay(TRAIL_DURATION);
		
		
		// start the vortex effects
		vortexRotator.StartRotation();
		
		vortexFader.Reset();
		vortexFader.StartFading();
		
		vortexScaler.StartScaling();
		
		
		// start the ending animation
		ring1Scaler.StartScaling();
		ring2Scaler.StartScaling();
		
		ring1Fader.Reset();
		ring2Fader.Reset();
		ring1Fader.StartFading();
		ring2Fader.StartFading();
		
		splash1Scaler.StartScaling();
		splash2Scaler.StartScaling();
		
		splash1Fader.Reset();
		splash2Fader.Reset();
		splash1Fader.StartFading();
		splash2Fader.StartFading();
		
		StartSetup();
	}
	
	public override void EndExplosion()
	{
	}
	
	private void Update()
	{
		// Capturing the timer before base.Update advances it makes the check fire exactly once;
		// for example, 0.48 then 0.53 crosses 0.5. If duration is 0.5 or less, playing is already
		// false on that frame and no particles spawn.
		float oldTimer = timer;
		
		base.Update();
		
		if (playing && timer >= TRAIL_DURATION && oldTimer < TRAIL_DURATION)
		{
			gParticles.SetupAt(transform);
		}
	}
	
	public void MoveToTarget()
	{
		// move bomb
		Vector3 pos = transform.position;
		// This keeps the move on the object's own depth plane.
		target.z = pos.z;
		mover.StartMoving(pos, target, TRAIL_DURATION);
		
		// move bomb color trail effect
		Vector3 offsetDiff = target - pos;
		Vector3 offset = Vector3.zero;
		// The offset is a quarter of the travel, placed on the axis across the dominant direction:
		// travelling (4, 1) gives an offset of (0, 1), and travelling (1, 4) gives (1, 0).
		if (Mathf.Abs(offsetDiff.x) > Mathf.Abs(offsetDiff.y))
		{
			offset.y = offsetDiff.x * 0.25f;
		}
		else
		{
			offset.x = offsetDiff.y * 0.25f;
		}
		mover.SetOffset(offset);
	}
	
}
