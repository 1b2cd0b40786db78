/*
 * Grows the fire lines from startScale to endScale and, after a delay, blends all child sprites
 * from startColor to endColor. Both run side by side from each OnEnable and stop on their own when
 * done.
 */
using UnityEngine;

public class LineBombFireLines : MonoBehaviour 
{
	[SerializeField] 
	float scaleTime = 0.6f;
	[SerializeField]
	float fadeoutDelay = 0.3f;
	[SerializeField]
	float fadeoutTime = 0.3f;

	[SerializeField] Vector3 startScale;
	[SerializeField] Vector3 endScale;

	[SerializeField]
	float startFadeAlpha = 0.5f;
	[SerializeField]
	float endFadeAlpha;

	[SerializeField]
	Color startColor;
	[SerializeField]
	Color endColor;

	float scaleTimer;
	float fadeTimer;
	bool playingScale;
	bool playingFadeout;
	
	SpriteRenderer[] childRenderers;

	// Use this for initialization
	void Start () 
	{
		// Renderers are collected in Start, which runs after the first OnEnable, so the first play
		// skips the start alpha; later enables use this cached list.
		childRenderers = 
			gameObject.GetComponentsInChildren<SpriteRenderer>();
	}

	void OnEnable()
	{
		this.ResetVariables();
		this.Play();
	}

	// Update is called once per frame
	void Update () 
	{
		if(playingScale)
		{
			this.UpdateScaling();
		}
		if(playingFadeout)
		{
			this.UpdateFading();
		}
	}

	void ResetVariables()
	{
		transform.localScale = startScale;
		
		SetSpriteAlpha(startFadeAlpha);

		this.scaleTimer = 0;
		this.fadeTimer = 0;
	}
	
	void Play()
	{
		playingScale = true;
		playingFadeout = true;
	}

	void UpdateScaling()
	{
		this.scaleTimer += Time.deltaTime;
		float t = Mathf.Clamp(this.scaleTimer / this.scaleTime, 0, 1);
		
		transform.localScale = 
			Vector3.Lerp(startScale, endScale, t);

		if(t >= 1)
		{
			playingScale = false;
		}
	}

	void UpdateFading()
	{
		fadeTimer += Time.deltaTime;

		if(fadeTimer > fadeoutDelay)
		{
			float t2 = fadeTimer - fadeoutDelay;
			
			float t = Mathf.Clamp(t2 / fadeoutTime, 0, 1);

			// The whole colour is replaced, so the startFadeAlpha set on enable holds only until
			// fadeoutDelay; after that the alpha comes from startColor and endColor.
			Color c = Color.Lerp(startColor, endColor, t);
			
			SetSpriteColor(c);

			if(t >= 1)
			{
				playingFadeout = false;
			}
		}

	}
	
	void SetSpriteAlpha(float alpha)
	{
		if(childRenderers != null && childRenderers.Length > 0)
		{
			for(int i = 0; i < childRenderers.Length; ++i)
			{
				SpriteRenderer r = childRenderers[i];

				Color c = r.color;
				c.a = alpha;
				r.color = c;
			}
		}
	}

	void SetSpriteColor(Color newColor)
	{
		if(childRenderers != null && childRenderers.Length > 0)
		{
			for(int i = 0; i < childRenderers.Length; ++i)
			{
				SpriteRenderer r = childRenderers[i];				
				r.color = newColor;
			}
		}
	}
}
