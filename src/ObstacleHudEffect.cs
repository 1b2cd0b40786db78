/*
 * Flies an obstacle sprite from a start point to an end point. StartMoving derives the travel time
 * from distance and speed, then starts an offset move tween and a spin tween over that same time.
 * Update destroys the object once that time has passed.
 */
using UnityEngine;

public class ObstacleHudEffect : MonoBehaviour {
	
	[SerializeField] private GravityTweenMover moveTweener = null;
	[SerializeField] private GravityTweenRotation rotationTweener = null;
	
	[SerializeField] private float speed = 0f;
	
	private float timer = 0f;
	private bool playing = false;
	
	private float duration = 0.5f;
	public float TravelTime{
		get{ 
			return duration;
		}
	}
	
	
	
	public void StartMoving(Vector3 startPos, Vector3 endPos, Sprite obstacleSprite){		
		float newDistance = Vector3.Distance(endPos, startPos);
		duration = newDistance / speed;
		timer = 0f;
		playing = true;
		
		gameObject.SetActive(true);
		
		Vector3 newOffset = new Vector3(-1.5f, 0f, 0f);
		if (startPos.x > 0f)
		{
			newOffset.x = 1.5f;
		}
		if (Mathf.Abs(startPos.x) > 3f)
		{
			newOffset.x *= 0.8f;
		}
		moveTweener.SetOffset(newOffset);
		moveTweener.StartMoving(startPos, endPos, duration);
		
		// Starts above y 1 get one full turn; all others get two.
		float newRotation = 720f;
		if (startPos.y > 1f)
		{
			newRotation = 360f;
		}
		rotationTweener.StartRotation(new Vector3(0f, 0f, newRotation), duration);
		
		// This can also match a SpriteRenderer on this object itself, not only on its children.
		SpriteRenderer renderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		if (renderer != null)
		{
			renderer.sprite = obstacleSprite;
		}
	}
	
	public void CreateSpriteAnimation(GameObject referenceObject)
	{
		// Hides the first child and adds a copy of the reference object at this object's centre.
		transform.GetChild(0).gameObject.SetActive(false);
		GameObject newAnimationObject = Instantiate(referenceObject) as GameObject;
		newAnimationObject.transform.parent = transform;
		newAnimationObject.transform.localPosition = Vector3.zero;
	}
	
	void Update () {
		if (playing)
		{
			timer += Time.deltaTime;
			if (timer > duration)
			{
				gameObject.SetActive(false);
				Destroy(gameObject);
				playing = false;
			}
		}
	}
}
