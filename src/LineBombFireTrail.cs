/*
 * Spawns up to maxGlowParticles glow trail copies as children at random intervals. Each is placed
 * at the mover's position (or this object's own) with a random sideways offset, then floats upward
 * while fading from 0.6 to 0 alpha. OnEnable resets the count and spawns the first glow at once;
 * Update then waits glowStartDelay before spawning the rest.
 */
using UnityEngine;

/**
 * Keeps spawning glow trail particles when the fireball moves through
 */
public class LineBombFireTrail : MonoBehaviour 
{
	[SerializeField]
	GameObject referenceGlow;
	[SerializeField]
	GameObject referenceMover;
	[SerializeField]
	bool isVertical = false;

	[SerializeField]
	float minIntervalDuration = 0.05f;
	[SerializeField]
	float maxIntervalDuration = 0.1f;

	[SerializeField]
	float minY = -0.5f;
	[SerializeField]
	float maxY = 0.5f;

	[SerializeField]
	float glowLife = 0.8f;
	[SerializeField]
	float glowStartDelay = 0.2f;

	[SerializeField]
	int maxGlowParticles = 10;

	int glowCounter;

	float glowTimer;
	float glowStartTimer;
	float glowDelay;
	
	bool playing = true;

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable()
	{
		this.playing = true;
		this.glowCounter = 0;
		this.glowStartTimer = 0;
		this.AddGlowTrail();
	}

	void SetupGlowTimer()
	{
		glowTimer = 0;
		glowDelay = Random.Range(minIntervalDuration, maxIntervalDuration);
	}
	
	bool AddGlowTrail()
	{
		// Returning false stops Update from spawning again until the next OnEnable.
		if(glowCounter >= maxGlowParticles)
			return false;

		this.SetupGlowTimer();

		if(referenceGlow != null)
		{
			GameObject newGlow = Instantiate(referenceGlow) as GameObject;

			if(newGlow != null)
			{
				newGlow.transform.parent = this.gameObject.transform;
				newGlow.gameObject.SetActive(true);

				GlowTrailEffect glowEffect = newGlow.GetComponent<GlowTrailEffect>();
				if(glowEffect != null)
				{
					Vector3 startPos = this.transform.position;
					if(referenceMover != null)
					{
						startPos = referenceMover.transform.position;
					}
					
					if(isVertical) // do we need to change the axis
					{
						// The minY–maxY offset goes across the travel axis, x for vertical lines
						// and y otherwise; the rise below is always on y.
						startPos.x += Random.Range(this.minY, this.maxY);
					}
					else
					{
						startPos.y += Random.Range(this.minY, this.maxY);
					}

					Vector3 endPos = startPos;
					endPos.y += Random.Range(0.3f, 0.65f);
					float startAlpha = 0.6f;
					float endAlpha = 0f;

					glowEffect.Setup(startPos, endPos, startAlpha, endAlpha, glowLife);
				}
			}
		}

		// The counter rises even when no glow could be made, so the cap counts attempts.
		++glowCounter;
		return true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(playing)
		{
			if(glowStartTimer < glowStartDelay)
			{
				glowStartTimer += Time.deltaTime;
				return;
			}

			glowTimer += Time.deltaTime;

			if(glowTimer >= glowDelay)
			{
				playing = this.AddGlowTrail();
			}
		}
	}
}
