/*
 * Places an explosion at a given point and runs its blast and ring tweens together. StartExplosion
 * shows both tween objects and starts their scaling, the blast rotation and a reset-then-start
 * fade for each; EndExplosion only hides the two objects again.
 */
using UnityEngine;

public class BombExplosionArea : BombExplosionFx 
{
	[SerializeField]
	GravityTweenScaler blastScaler;
	[SerializeField]
	GravityTweenRotation blastRotator;
	[SerializeField]
	GravityTweenFader blastFader;
	[SerializeField]
	GravityTweenScaler ringScaler;
	[SerializeField]
	GravityTweenFader ringFader;
	
	public override void StartExplosion(Vector3 position)
	{
		this.gameObject.transform.position = position;
		StartSetup();

		this.blastScaler.gameObject.SetActive(true);
		this.ringScaler.gameObject.SetActive(true);

		blastScaler.StartScaling();
		blastRotator.StartRotation();
		// Each fader is reset before it is started, here and for the ring below; keep that order
		// when adding tweens.
		blastFader.Reset();
		blastFader.StartFading();
		
		ringScaler.StartScaling();
		ringFader.Reset();
		ringFader.StartFading();
	}

	public override void EndExplosion()
	{
		this.blastScaler.gameObject.SetActive(false);
		this.ringScaler.gameObject.SetActive(false);
	}
}
