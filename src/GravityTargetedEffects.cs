/*
 * Fills the inherited GravityFX positioning fields with firstTarget, endTarget and delayTarget and
 * their timings, as a non-looping effect with destroyOnEnd set, and copies a GravityElement's
 * sprite onto its child renderer.
 */
using UnityEngine;

/// <summary>
/// Controls the fired effect in battle
/// </summary>
public class GravityTargetedEffects : GravityFX {
	
	[SerializeField]
	public float delayTime;
	
	public Vector3 firstTarget;
	public Vector3 endTarget;
	public Vector3 delayTarget;
	
	public float startTime;
	
	public void Show() {
		ResetFX();
		
		loop = false;
		destroyOnEnd = true;
		// Show also overwrites startTime with 0.5, so a later ShowWithTimes reuses that value
		// unless it is changed.
		startTime = 0.5f;
		
		positionSet = new Vector3[] { firstTarget, endTarget, delayTarget};
		positionTiming = new float[] {startTime, 2.0f, delayTime};
		hasPositioning = true;
	}
	
	public void ShowWithTimes(float traveltime){
		ResetFX();
		
		loop = false;
		destroyOnEnd = true;
		
		positionSet = new Vector3[] { firstTarget, endTarget, delayTarget};
		positionTiming = new float[] {startTime, traveltime, delayTime};
		hasPositioning = true;
	}
	
	public void SetupEffect (GravityElement element) {
		
		SpriteRenderer sp = GetComponentInChildren<SpriteRenderer>();
		
		if(sp != null) {
			sp.sprite = element.Sprite.sprite;
		}
	}
}
