/*
 * Blinks by cycling the y scale. It waits a random time between minBlinkTime and maxBlinkTime,
 * grows y from 0 to 1 over half of blinkDuration, holds for closedDuration, shrinks back to 0 over
 * the other half and then picks a new wait. Nothing advances while the game is paused.
 */
using UnityEngine;

public class GravityBlinker : MonoBehaviour
{
	[SerializeField]
	private float minBlinkTime = 1.0f;
	
	[SerializeField]
	private float maxBlinkTime = 3.0f;
	
	[SerializeField]
	private float blinkDuration = 0.2f;
	
	[SerializeField]
	private float closedDuration = 0.2f;
	
	public float timer;
	
	private float blinkTime;
	
	private bool isPaused;
	
	private BlinkState state;
	
	private enum BlinkState
	{
		OPEN,
		DOWN,
		CLOSED,
		UP
	}
	
	private void Awake()
	{
		StartBlink();
	}
	
	private void Start ()
	{
		
	}
	
	private void StartBlink()
	{
		state = BlinkState.OPEN;
		timer = 0.0f;
		blinkTime = Random.Range(minBlinkTime, maxBlinkTime);
	}
	
	private void SetScaleY(float ratio)
	{
		Vector3 scale = transform.localScale;
		scale.y = ratio;
		transform.localScale = scale;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (GamePauseHandler.Instance.IsPaused())
		{
			return;
		}
		
		timer += Time.deltaTime;
		
		if (state == BlinkState.OPEN)
		{
			if (timer >= blinkTime)
			{
				state = BlinkState.DOWN;
				timer = 0.0f;
			}
		}
		else if (state == BlinkState.DOWN)
		{
			// Each ramp takes half of blinkDuration: with 0.2, a ramp lasts 0.1 seconds, and 0.05
			// seconds in gives a ratio of 0.5.
			float ratio = Mathf.Clamp(timer / (blinkDuration / 2.0f), 0.0f, 1.0f);
			SetScaleY(ratio);
			
			if (ratio >= 1.0f)
			{
				state = BlinkState.CLOSED;
				timer = 0.0f;
			}
		}
		else if (state == BlinkState.CLOSED)
		{
			if (timer >= closedDuration)
			{
				state = BlinkState.UP;
				timer = 0.0f;
			}
		}
		else if (state == BlinkState.UP)
		{
			float ratio = Mathf.Clamp(timer / (blinkDuration / 2.0f), 0.0f, 1.0f);
			SetScaleY(1.0f - ratio);
			
			if (ratio >= 1.0f)
			{
				StartBlink();
			}
		}
			
	}
	
	public void DisableBlink()
	{
		// Deactivating stops Update, which freezes the blinker at whatever point its cycle had
		// reached.
		gameObject.SetActive(false);
	}
}
