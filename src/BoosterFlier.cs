/*
 * Flies a booster icon from a start point to an end point along a sideways arc, a set number of
 * times. The public StartMoving stores the path and waits out an optional delay in INTRO; the
 * private StartMoving then pops the scaler and switches to ACTIVE. Each arrival plays a sound and
 * posts a plus-one event carrying the booster type. After the last loop it posts an ended event
 * and deactivates itself.
 */
using UnityEngine;

/**
 * SCRIPT: this is the fly-in for a booster at ingame, has a sine wave look for an arc look
 */
public class BoosterFlier : MonoBehaviour 
{
	enum FlierState
	{
		NONE,
		INTRO,
		ACTIVE
	}

	[SerializeField]
	QuickScale scaler;

	[SerializeField]
	float moveTime;
	[SerializeField]
	float xOffset;
	
	Vector3 startPos;
	Vector3 endPos;
	
	float timer;
	bool moving;
	int loopCounter;
	float delayTimer;

	int boosterType;

	FlierState state;

	void Awake()
	{
		this.state = FlierState.NONE;
	}

	// Update is called once per frame
	void Update () 
	{
		if(state == FlierState.NONE)
		{
			return;
		}
		else if(state == FlierState.INTRO)
		{
			this.delayTimer -= Time.deltaTime;
			if(this.delayTimer <= 0)
			{
				this.StartMoving();
			}
			return;
		}
		if(state == FlierState.ACTIVE)
		{
			if(this.moving)
			{
				timer += Time.deltaTime;
				float t = Mathf.Clamp(timer / this.moveTime, 0, 1);
				
				Vector3 newPos = Vector3.Lerp(startPos, endPos, t);
				
				// The offset is xOffset * sin(t * π), zero at both ends and largest at the middle:
				// t 0.5 gives the full xOffset, and t 0.25 gives about 0.71 * xOffset.
				float xChange = this.xOffset * Mathf.Sin( (Mathf.PI / 180.0f) * t * 180);
				newPos.x += xChange;
				
				transform.position = newPos;
				
				if(t >= 1)
				{
					this.moving = false;
					this.loopCounter -= 1;

					SoundManager.Instance.PlaySFX("tutorial_booster");

					Parameters parms = new Parameters();
					parms.PutExtra("BOOSTER_TYPE_KEY", this.boosterType);
					
					EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOOSTER_PLUSONE, parms);
					
					// A loopCount of 1 or less ends after the first flight.
					if(this.loopCounter > 0)
					{
						// move the object for the loop
						transform.position = new Vector3(0,-10,-2);
						this.delayTimer = 0.2f; 
						this.StartMoving();
					}
					else
					{
						EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_BOOSTER_PLUSENDED, 
						                                    parms);
						this.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	void StartMoving()
	{
		this.moving = true;
		timer = 0;
		
		scaler.StartScaling(0.1f, 0.5f);
		scaler.transform.localScale = Vector3.zero;

		this.state = FlierState.ACTIVE;
	}

	public void StartMoving(Vector3 start, Vector3 end, int loopCount, float startDelay = 0.0f)
	{
		this.startPos = start;
		this.endPos = end;
		this.loopCounter = loopCount;
		this.delayTimer = startDelay;

		this.state = FlierState.INTRO;
	}

	public void SetBoosterType(int boosterType)
	{
		this.boosterType = boosterType;
	}
}
