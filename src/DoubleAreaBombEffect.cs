/*
 * Runs one scale tween and one fade tween together, started from Awake unless playOnAwake is
 * cleared, or by calling StartEffect.
 */
using UnityEngine;

public class DoubleAreaBombEffect : MonoBehaviour
{
	[SerializeField]
	private GravityTweenScaler scaler;
	[SerializeField]
	private GravityTweenFader fader;
	
	[SerializeField]
	private bool playOnAwake = true;
	
	
	// "constructor"
	void Awake ()
	{
		// start the animation
		if (playOnAwake)
		{
			StartEffect();
		}
	}
	
	
	public void StartEffect()
	{
		scaler.StartScaling();
		fader.StartFading();
	}
}
