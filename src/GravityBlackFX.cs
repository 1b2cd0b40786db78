/*
 * Dims the screen through a sprite's alpha in four states: it fades in to ALPHA over fadeDuration,
 * holds for the requested time, fades out and then deactivates. Calling ShowBlackScren again while
 * fading out fades back in from the current alpha; while shown, it restarts the hold; while fading
 * in, it only replaces the hold time.
 */
using UnityEngine;

public class GravityBlackFX : MonoBehaviour
{
	public enum BlackState
	{
		HIDDEN,
		STARTING,
		SHOWN,
		ENDING
	}
	
	private const float STARTING_TIME = 0.3f;
	private const float ENDING_TIME = 0.25f;
	
	private const float ALPHA = 0.45f;
	
	
	private BlackState state;
	
	private float timer;
	private float duration;
	private float startAlpha;
	private float fadeDuration = 0.2f;
	
	private SpriteRenderer sprite;
	
	private void Awake()
	{
		state = BlackState.HIDDEN;
		sprite = gameObject.GetComponent<SpriteRenderer>();
	}
	
	private void Update()
	{
		if (state == BlackState.HIDDEN)
		{
			// Returning here keeps the timer still while the overlay is hidden.
			return;
		}
		timer += Time.deltaTime;
		
		if (state == BlackState.STARTING)
		{
			float progress = GetRatio(timer, fadeDuration);
			SetAlphaRatio(progress);
			
			if (progress >= 1.0f)
			{
				timer = 0.0f;
				state = BlackState.SHOWN;
			}
		}
		else if (state == BlackState.SHOWN)
		{
			float progress = GetRatio(timer, duration);
			
			if (progress >= 1.0f)
			{
				timer = 0.0f;
				state = BlackState.ENDING;
			}
		}
		else if (state == BlackState.ENDING)
		{
			float progress = GetRatio(timer, fadeDuration);
			progress = 1.0f - progress;
			SetAlphaRatio(progress);
			if (progress <= 0.0f)
			{
				timer = 0.0f;
				state = BlackState.HIDDEN;
				gameObject.SetActive(false);
			}
		}
	}
	
	
	public void ShowBlackScren(float showTime)
	{
		gameObject.SetActive(true);
		duration = showTime;
		if (state == BlackState.HIDDEN || state == BlackState.ENDING)
		{
			// start fading
			timer = 0.0f;
			
			startAlpha = 0.0f;
			if (state == BlackState.ENDING)
			{
				startAlpha = sprite.color.a;
				// The timer is seeded from how opaque the sprite still is: alpha 0.225 with
				// showTime 2 gives 0.5 * 2 = 1.0.
				timer = startAlpha / ALPHA * duration;
			}
			
			state = BlackState.STARTING;
			SetAlpha(startAlpha);
		}
		else if (state == BlackState.SHOWN)
		{
			timer = 0.0f;
		}
	}
	
	private void SetAlphaRatio(float ratio)
	{
		if (sprite != null)
		{
			Color color = sprite.color;
			// The ratio is scaled to the ALPHA ceiling, so a ratio of 0.5 gives alpha 0.225.
			color.a = ratio * ALPHA;
			sprite.color = color;
		}
	}
	
	private void SetAlpha(float newAlpha)
	{
		if (sprite != null)
		{
			Color color = sprite.color;
			color.a = newAlpha;
			sprite.color = color;
		}
	}
	
	private float GetRatio(float current, float total)
	{
		float ratio = Mathf.Clamp(current / total, 0.0f, 1.0f);
		return ratio;
	}
}
