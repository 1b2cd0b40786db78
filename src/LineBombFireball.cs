/*
 * Grows the fireball from startScale to endScale, then moves it in local space from startPosition
 * to endPosition, each over its own time. Every OnEnable snaps it back to the start scale and
 * position and replays both phases, ending in NONE.
 */
using UnityEngine;

/**
 * SCRIPT: makes the effect of fireball shooting forward
 */
public class LineBombFireball : MonoBehaviour 
{
	enum FireballStates
	{
		NONE,
		SCALING,
		MOVING
	}

	[SerializeField]
	float scaleTime;
	[SerializeField]
	Vector3 startScale;
	[SerializeField]
	Vector3 endScale;

	[SerializeField]
	float moveTime;
	[SerializeField]
	Vector3 startPosition;
	[SerializeField]
	Vector3 endPosition;

	FireballStates currentState;
	float timer;

	// Use this for initialization
	void Start () 
	{}
	
	void OnEnable()
	{
		this.ResetVariables();
		this.Play();
	}

	// Update is called once per frame
	void Update () 
	{
		if(this.currentState == FireballStates.SCALING)
		{
			this.UpdateScaling();
		}
		else if(this.currentState == FireballStates.MOVING)
		{
			this.UpdateMoving();
		}
	}
	
	void ResetVariables()
	{
		transform.localScale = startScale;
		transform.localPosition = startPosition;
		
		this.timer = 0;
		this.SetState(FireballStates.NONE);
	}
	
	void Play()
	{
		this.SetState(FireballStates.SCALING);
	}

	void SetState(FireballStates newState)
	{
		this.currentState = newState;
	}

	void UpdateScaling()
	{
		this.timer += Time.deltaTime;
		float t = Mathf.Clamp(this.timer / this.scaleTime, 0, 1);
		
		transform.localScale = 
			Vector3.Lerp(startScale, endScale, t);

		if(t >= 1)
		{
			this.SetState(FireballStates.MOVING);
			// The timer restarts here, so moveTime counts from the end of scaling, and a full run
			// lasts scaleTime + moveTime, for example 0.2 + 0.5 = 0.7 s.
			this.timer = 0;
		}
	}

	void UpdateMoving()
	{
		this.timer += Time.deltaTime;
		float t = Mathf.Clamp(this.timer / this.moveTime, 0, 1);
		
		transform.localPosition = 
			Vector3.Lerp(this.startPosition, this.endPosition, t);
		
		if(t >= 1)
		{
			this.SetState(FireballStates.NONE);
			this.timer = 0;
		}
	}
}
