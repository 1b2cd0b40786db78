/*
 * Runs a colour-bomb explosion. StartExplosion moves it to the given point, shows the blast, two
 * splash and two ring tween objects and starts their tweens, then arms a timer so Update turns on
 * the particle system particleDelay seconds later. SetTargets spawns one copy of the reference
 * trail per target and aims each from this object's current position to its target. EndExplosion
 * hides only the five tween objects; the spawned trails and the particle system are left as they
 * are.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityParticles; 

public class BombExplosionColor : BombExplosionFx 
{
	[SerializeField]
	GravityParticleSystem particleSystem;
	[SerializeField]
	float particleDelay;
	
	[SerializeField]
	GravityTweenScaler blastScaler;
	[SerializeField]
	GravityTweenRotation blastRotator;
	[SerializeField]
	GravityTweenFader blastFader;
	[SerializeField]
	GravityTweenScaler splashScaler;
	[SerializeField]
	GravityTweenFader splashFader;
	[SerializeField]
	GravityTweenScaler splashScaler2;
	[SerializeField]
	GravityTweenFader splashFader2;
	[SerializeField]
	GravityTweenScaler ringScaler;
	[SerializeField]
	GravityTweenFader ringFader;
	[SerializeField]
	GravityTweenScaler ringScaler2;
	[SerializeField]
	GravityTweenFader ringFader2;

	[SerializeField]
	BombTrailColor referenceTrail;

	/// <summary>
	/// Counts down from particleDelay; zero or less means no particle burst is pending.
	/// </summary>
	float particleTimer;

	/// <summary>
	/// Trails start from transform.position as it is when this runs, so StartExplosion must come
	/// first if they should leave from the explosion point. Clones go under this object's parent,
	/// not under the explosion itself.
	/// </summary>
	public override void SetTargets(List<Vector3> targetPositions)
	{
		for(int i = 0; i < targetPositions.Count; ++i)
		{
			GameObject clone = Instantiate(referenceTrail.gameObject) as GameObject;
			clone.transform.parent = this.transform.parent;
			
			BombTrailColor colorTrail = clone.GetComponent<BombTrailColor>();
			
			// A clone without BombTrailColor is left as instantiated, neither activated nor aimed.
			if(colorTrail != null)
			{
				clone.gameObject.SetActive(true);
				colorTrail.SetTarget(targetPositions[i], this.transform.position);
			}
		}
	}

	public override void StartExplosion(Vector3 position)
	{
		this.gameObject.transform.position = position;
		StartSetup();

		this.blastScaler.gameObject.SetActive(true);
		this.splashScaler.gameObject.SetActive(true);
		this.splashScaler2.gameObject.SetActive(true);
		this.ringScaler.gameObject.SetActive(true);
		this.ringScaler2.gameObject.SetActive(true);
		
		blastScaler.StartScaling();
		blastRotator.StartRotation();
		blastFader.Reset();
		blastFader.StartFading();
		
		
		
		splashScaler.StartScaling();
		splashFader.Reset();
		splashFader.StartFading();
		
		splashScaler2.StartScaling();
		splashFader2.Reset();
		splashFader2.StartFading();
		
		
		
		ringScaler.StartScaling();
		ringFader.Reset();
		ringFader.StartFading();
		
		ringScaler2.StartScaling();
		ringFader2.Reset();
		ringFader2.StartFading();

		this.particleTimer = particleDelay;
	}

	public override void EndExplosion()
	{
		this.blastScaler.gameObject.SetActive(false);
		this.splashScaler.gameObject.SetActive(false);
		this.splashScaler2.gameObject.SetActive(false);
		this.ringScaler.gameObject.SetActive(false);
		this.ringScaler2.gameObject.SetActive(false);
	}

	void Update()
	{
		base.Update();

		if(playing)
		{
			// The burst fires once, on the frame the timer crosses zero: with particleDelay 0.25
			// and 0.1 s frames the timer goes 0.15, 0.05, -0.05, so the third Update fires it. A
			// particleDelay of zero or less never fires it.
			if(this.particleTimer > 0)
			{
				this.particleTimer -= Time.deltaTime;
				
				if(this.particleTimer <= 0)
				{
					this.particleSystem.gameObject.SetActive(true);
					this.particleSystem.SetupAt(this.transform);
				}
			}
		}
	}
}
