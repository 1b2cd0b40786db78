/*
 * One glow particle. After Setup it moves in a straight line from a start point to an end point
 * over a set time, can fade its sprite's alpha, then destroys itself; nothing happens before
 * Setup.
 */
using UnityEngine;

/**
 * SCRIPT: glow trail for effects that give off trails (line bombs)
 */
public class GlowTrailEffect : MonoBehaviour 
{
	[SerializeField] bool worldMovement = true;
	[SerializeField] bool allowFadeout = true;
	float playTime = 0.6f;
	
	float timer;
	
	Vector3 startPosition;
	Vector3 endPosition;
	float startAlpha;
	float endAlpha;
	
	SpriteRenderer renderer;
	
	bool playing;
	
	// Use this for initialization
	void Start () 
	{
		// The renderer is fetched in Start, so a Setup made before the first frame skips the
		// starting alpha; Update sets the alpha on the frames after that.
		renderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(playing)
		{
			timer += Time.deltaTime;
			float t = Mathf.Clamp(timer / playTime, 0, 1);
			
			Vector3 newPos = 
				Vector3.Lerp(startPosition, endPosition, t);
			
			SetPosition(newPos);
			
			if(allowFadeout)
			{
				float newAlpha = Mathf.Lerp(startAlpha, endAlpha, t);
				SetAlpha(newAlpha);
			}
			
			if(t >= 1)
			{
				playing = false;
				this.gameObject.SetActive(false);
				Destroy(gameObject);
			}
		}
	}
	
	/**
	 * Trigger the effect playing with start/end position and alphas, also has the total time
	 */
	public void Setup(Vector3 startPos, Vector3 endPos, 
	                  float startAlpha, float endAlpha, float duration)
	{
		this.startPosition = startPos;
		this.endPosition = endPos;
		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
		this.playTime = duration;

		this.playing = true;
		this.timer = 0;
		
		SetPosition(startPosition);
		
		if(allowFadeout)
		{
			SetAlpha(this.startAlpha);
		}
		
		Vector3 scl = transform.localScale;
		
		// Each Setup shrinks the current scale: y by a factor of 0.2–0.6, and x becomes that y
		// times another 0.2–0.6. For example, y 1 with factor 0.5 becomes 0.5, and x becomes 0.5 *
		// 0.4 = 0.2.
		scl.y *= Random.Range(0.2f, 0.6f);
		scl.x = scl.y * Random.Range(0.2f, 0.6f);
		
		transform.localScale = scl;
	}
	
	void SetPosition(Vector3 pos)
	{
		if(this.worldMovement)
		{
			transform.position = pos;
		}
		else
		{
			transform.localPosition = pos;
		}
	}
	
	void SetAlpha(float alpha)
	{
		if(renderer != null)
		{
			Color c = renderer.color;
			c.a = alpha;
			renderer.color = c;
		}
	}
}
