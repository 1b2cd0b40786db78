/*
 * Animates the axe in three timed phases: it scales up from minScale to maxScale, spins z from 0
 * to 359 degrees, then scales back down. ShowAxe starts one play and counts it. When the shrink
 * ends, another play starts until maxPlays plays have run; then ResetAxe leaves it HIDDEN with the
 * counter cleared, while the object stays active.
 */
using UnityEngine;

/**
 * SCRIPT to animate the axe after boss attacks
 */
public class BossAxeEffect : MonoBehaviour 
{
	public enum AxeState
	{
		HIDDEN,
		SCALE_START,
		ROTATE,
		SCALE_END
	}

	[SerializeField] float rotateTime;
	[SerializeField] float scaleTime;
	[SerializeField] Vector3 maxScale;
	[SerializeField] Vector3 minScale;

	AxeState state;
	float timer;
	Vector3 startScale;
	Vector3 endScale;
	float minRotation;
	float maxRotation;

	[SerializeField] int maxPlays = 1;
	int playCounter = 0;

	// Use this for initialization
	void Start () 
	{
		this.playCounter = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(this.state == AxeState.SCALE_END || this.state == AxeState.SCALE_START)
		{
			UpdateScaling();
		}
		else if(this.state == AxeState.ROTATE)
		{
			UpdateRotation();
		}
	}

	public void ResetAxe()
	{
		this.state = AxeState.HIDDEN;
		timer = 0;

		playCounter = 0;
	}

	void UpdateScaling()
	{
		timer += Time.deltaTime;
		float t = Mathf.Clamp(timer / scaleTime, 0, 1);

		Vector3 currScale = Vector3.Lerp(startScale, endScale, t);
		// The z scale is forced to 1 whatever minScale and maxScale hold.
		currScale.z = 1;
		transform.localScale = currScale;

		if(t >= 1)
		{
			if(this.state == AxeState.SCALE_START)
			{
				// the scale end has also trigger the rotation, resetting the time
				this.state = AxeState.ROTATE;
				timer = 0;
			}
			else
			{
				this.state = AxeState.HIDDEN;
				// With maxPlays 2, the first ShowAxe sets the counter to 1, so this shrink chains
				// a second play; after that one the counter is 2 and the axe resets.
				if(this.playCounter < this.maxPlays)
				{
					this.ShowAxe();
				}
				else
				{
					this.ResetAxe();
				}
			}
		}
	}

	void UpdateRotation()
	{
		timer += Time.deltaTime;
		float t = Mathf.Clamp(timer / rotateTime, 0, 1);
		
		float rot = Mathf.Lerp(minRotation, maxRotation, t);
		
		Vector3 currRot = transform.eulerAngles;
		transform.eulerAngles = new Vector3(currRot.x, currRot.y, rot);
		
		if(t >= 1)
		{
			this.state = AxeState.SCALE_END;
			timer = 0;
			endScale = minScale;
			startScale = maxScale;
		}
	}

	public void ShowAxe()
	{
		this.timer = 0;
		this.state = AxeState.SCALE_START;
		startScale = minScale;
		endScale = maxScale;
		minRotation = 0;
		maxRotation = 359;

		this.gameObject.SetActive(true);
		this.playCounter++;
	}
}
