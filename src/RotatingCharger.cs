using System;
using UnityEngine;

public class RotatingCharger : MonoBehaviour 
{
	[SerializeField]
	private GravityTweenRotation rotator;
	[SerializeField]
	private UITweenFader glower;
	[SerializeField]
	private UITweenFader iconFader;
	
	/// <summary>
	/// Ranges from 0 to maxValue; once it reaches maxValue, AddValue and SetValue leave it
	/// unchanged until ResetCharger.
	/// </summary>
	private float currentValue;
	private bool fullyCharged;
	
	[SerializeField]
	private float minRotation = -6f;
	[SerializeField]
	private float maxRotation = -170f;
	[SerializeField]
	private float rotationSpeed = 10f;
	[SerializeField]
	private float glowTime = 0.3f;
	
	private float maxValue = 10;
	
	
	public bool ChargeComplete
	{
		get { return fullyCharged; }
	}
	
	public float MaxChargeValue
	{
		get { return maxValue; }
	}
	
	public void AddValue(float additionalValue)
	{
		if (currentValue >= maxValue)
		{
			return; // already full, don't allow to add more
		}
		
		SetValue (currentValue + additionalValue);
	}
	
	public void SetValue(float newValue)
	{
		// ResetCharger clears currentValue before calling, so this guard does not stop a full
		// charger from restarting.
		if (currentValue >= maxValue)
		{
			return; // already full, don't allow to set to another value
		}
		
		currentValue = newValue;
		if (currentValue > maxValue)
		{
			currentValue = maxValue;
		}
		
		// For example, 5 of 10 gives charge 0.5 and a rotation halfway from -6 to -170, which is
		// -88.
		float charge = Mathf.Clamp(currentValue/maxValue, 0f, 1f);
		float rotationNeeded = Mathf.Lerp(minRotation, maxRotation, charge);
		Vector3 fromAngle = rotator.transform.localEulerAngles;
		Vector3 toAngle = fromAngle;
		
		// localEulerAngles reports z in 0..360, so it is mapped to -180..180 to match the negative
		// target range.
		if (toAngle.z > 180)
		{
			toAngle.z = toAngle.z - 360;
		}
		
		fromAngle.z = rotationNeeded;
		
		// The duration is proportional to the angle travelled, e.g. 82 degrees at speed 10 takes
		// 8.2 seconds.
		float rotationTime = Mathf.Abs(rotationNeeded - toAngle.z)/rotationSpeed;
		
		rotator.StartRotation(toAngle, fromAngle, rotationTime);
		rotator.onStopped = OnFillStopped;
		
		
		fullyCharged = (currentValue >= maxValue);
		
		if (fullyCharged)
		{
			// full, flash the glower
			glower.SetAlpha(1f);
			iconFader.StartFading(1f, 0.6f, 0.4f);
			iconFader.onStopped = IconFaderStopped;
		}
		else
		{
			// show some random glows along the way
			glower.SetStartDelay(0.4f);
			glower.StartFading(0, 1f, 0.2f);
			glower.onStopped = FadeInStopped;
		}
	}
	
	public void ResetCharger(float newMaxValue = 10f)
	{
		maxValue = newMaxValue;
		currentValue = 0f;
		// SetValue starts a tweened rotation, so the rotation is reset to minRotation directly
		// below.
		SetValue(0f);
		rotator.Reset(new Vector3(0, 0, minRotation));
		glower.SetAlpha (0f);
		iconFader.Reset();
		iconFader.SetAlpha(1f);  // icon alpha always at full, no icon alpha fading yet
		iconFader.onStopped = null;
	}
	
	/// <summary>
	/// Keeps the fill fraction, e.g. 5 of 10 becomes 10 of 20; the dial itself is not rotated.
	/// </summary>
	public void SetMaxValue(float newMaxValue = 10f)
	{
		float currentPercent = currentValue/maxValue;
		maxValue = newMaxValue;
		currentValue = currentPercent * maxValue;
	}
	
	public void FadeInStopped()
	{
		glower.SetStartDelay(glowTime);
		glower.StartFading(1f, 0f, 0.3f);
		glower.onStopped = null;
	} 
	
	public void IconFaderStopped()
	{
		float alpha = iconFader.GetAlpha();
		
		if (fullyCharged)
		{
			// The 0.99 threshold allows for float error at the end of the fade.
			if (alpha >= .99f)
			{
				// fully lighten, wait a bit
				float icoGlowDelay = UnityEngine.Random.Range(1f, 2f);
				iconFader.SetStartDelay(icoGlowDelay);
				iconFader.StartFading(1f, 0.6f, 0.5f);
			}
			else
			{
				// fully darkened, wait a bit then light up
				iconFader.SetStartDelay(0f);
				iconFader.StartFading(0.6f, 1f, 0.4f);
			}
		}
		else
		{
			// to normal alpha
			iconFader.SetAlpha(1f);
			iconFader.onStopped = null;
		}
		
	}
	
	/// <summary>
	/// Runs after each rotation, so listeners always receive the fraction the dial actually shows.
	/// </summary>
	public void OnFillStopped()
	{
		float charge = currentValue/maxValue;
		Parameters shakeParams = new Parameters();
		shakeParams.PutExtra("shakeCharge", charge);
		
		EventBroadcaster.Instance.PostEvent(EventNames.SHAKE_VALUE_UPDATE, shakeParams);
		
		if (ChargeComplete)
		{
			// NOTE: causing warnings if collider is disabled
			// using messaging
			gameObject.SendMessageUpwards("ChargerFilled", SendMessageOptions.DontRequireReceiver);
			rotator.onStopped = null;
			SoundManager.Instance.PlaySFX("shake_full", 0f, 1f);
		}
	}
	
	public void Disable()
	{
		glower.SetAlpha(0f);
		iconFader.SetAlpha(1f);
		iconFader.onStopped = null;	
		rotator.onStopped = null;
	}
}
