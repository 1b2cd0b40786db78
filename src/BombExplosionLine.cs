/*
 * Plays a line-shaped explosion. Starting it activates and restarts three line tweens and three
 * blast and ring tweens together, with their faders reset and restarted, and arms a countdown.
 * When the countdown runs out, the two outer lines tween toward shrinkSize while the rest keep
 * playing. EndExplosion, called by the base timer, deactivates the six scaler objects.
 */
using UnityEngine;

public class BombExplosionLine : BombExplosionFx
{
	
	[SerializeField]
	private GravityTweenScaler line1Scaler;
	[SerializeField]
	private GravityTweenScaler line2Scaler;
	[SerializeField]
	private GravityTweenScaler midLineScaler;
	[SerializeField]
	private GravityTweenFader midLineFader;
	[SerializeField]
	private GravityTweenScaler blastScaler;
	[SerializeField]
	private GravityTweenFader blastFader;
	[SerializeField]
	private GravityTweenScaler ringScaler;
	[SerializeField]
	private GravityTweenFader ringFader;
	[SerializeField]
	private GravityTweenScaler ring2Scaler;
	[SerializeField]
	private GravityTweenFader ring2Fader;
	
	[SerializeField]
	private float startShrinkLines;
	[SerializeField]
	private float shrinkDuration;
	[SerializeField]
	private Vector3 shrinkSize;
	private float shrinkLinesTimer;
	
	
	public override void StartExplosion(Vector3 position)
	{
		line1Scaler.gameObject.SetActive(true);
		line2Scaler.gameObject.SetActive(true);
		midLineScaler.gameObject.SetActive(true);
		line1Scaler.StartScaling();
		line2Scaler.StartScaling();
		midLineScaler.StartScaling();
		midLineFader.Reset();
		midLineFader.StartFading();
		
		
		blastScaler.gameObject.SetActive(true);
		ringScaler.gameObject.SetActive(true);
		ring2Scaler.gameObject.SetActive(true);
		blastScaler.StartScaling();
		ringScaler.StartScaling();
		ring2Scaler.StartScaling();
		blastFader.Reset();
		ringFader.Reset();
		ring2Fader.Reset();
		blastFader.StartFading();
		ringFader.StartFading();
		ring2Fader.StartFading();
		
		// This sets the same state that StartSetup sets, so the base Update starts counting toward
		// duration.
		timer = 0.0f;
		playing = true;
		
		// A startShrinkLines of zero or less never arms the shrink, so the outer lines keep their
		// grown scale.
		shrinkLinesTimer = startShrinkLines;
	}
	
	public override void EndExplosion()
	{
		line1Scaler.gameObject.SetActive(false);
		line2Scaler.gameObject.SetActive(false);
		midLineScaler.gameObject.SetActive(false);
		blastScaler.gameObject.SetActive(false);
		ringScaler.gameObject.SetActive(false);
		ring2Scaler.gameObject.SetActive(false);
	}
	
	
	
	// Update is called once per frame
	public void Update ()
	{
		// Because base.Update runs first, playing is already false on the frame the explosion
		// ends, and the shrink check is skipped.
		base.Update();
		
		if (playing) {
			if (shrinkLinesTimer > 0.0f)
			{
				shrinkLinesTimer -= Time.deltaTime;
				if (shrinkLinesTimer <= 0.0f)
				{
					// The shrink starts from the current local scale, so it continues from
					// wherever the grow tween has reached. For example, startShrinkLines 0.3 with
					// 0.1-second frames triggers it on the third frame.
					line1Scaler.StartScaling(line1Scaler.transform.localScale, shrinkSize, shrinkDuration, 0.0f);
					line2Scaler.StartScaling(line2Scaler.transform.localScale, shrinkSize, shrinkDuration, 0.0f);
				}
			}
		}
		
	}
	
}
