/*
 * Pops bundle objects into view one time. StartEffect stops their animations and snaps them to the
 * start position and scale. Update then waits out the delay and blends local position and scale to
 * the end values over the duration. At the end it plays each object's Animation and, during the
 * starter-package tutorial, points the tutorial hand at this object.
 */
using UnityEngine;

public class ShowBundleEffect : MonoBehaviour 
{
	[SerializeField] private Vector3 startScale;
	[SerializeField] private Vector3 endScale;

	[SerializeField] private float duration;
	[SerializeField] private float delay;

	[SerializeField] private Vector3 endPos;
	[SerializeField] private Vector3 startPos;

	[SerializeField] private GameObject[] moveObjects;

	private bool isAnimating;

	private float ratio;
	private float timer;
	private float delaytimer;
	private int effectCounter;

	void Start()
	{
	
	}
	void Update()
	{
		if(isAnimating)
		{
			// The frame in which the delay runs out does not advance the timer, so the blend
			// starts on the next frame.
			if(delaytimer > 0)
			{
				delaytimer -= Time.deltaTime;
				return;
			}
			timer += Time.deltaTime;
			// For example, duration 0.5 and timer 0.25 give 0.5. A duration of 0 divides to
			// infinity, which clamps to 1, so the blend ends in one frame.
			ratio = Mathf.Clamp(timer/duration, 0, 1);
			
			Vector3 scale = Vector3.Lerp(startScale, endScale, ratio);
			SetObjectsScale(scale);


			Vector3 nextPos = Vector3.Lerp(startPos, endPos, ratio);
			SetObjectsPositions(nextPos);


			if(ratio >= 1)
			{
				isAnimating = false;

				for(int i = 0; i < moveObjects.Length; i++)
				{
					Animation moveAnimation = moveObjects[i].GetComponent<Animation>();
					if(moveAnimation != null)
					{
						moveAnimation.Play();
					}

				}
				if(TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.STARTERPACKAGE)
				{
					TutorialPrelevel.Instance.ShowHandOn(this.gameObject.transform.position, TutorialPrelevel.TutorialHandTarget.BUNDLE_BUTTON,true);
				}
				// At ratio 1 the position already equals endPos, and the end scale is set once
				// more.
				SetObjectsScale(endScale);
			}
		}
	}

	public void StartEffect()
	{
		// effectCounter is never reset, so only the first call in the component's life runs.
		if(effectCounter>0)
			return;

		Debug.Log("BUNDLE StartEffect()");

		for(int i = 0; i < moveObjects.Length; i++)
		{
			Animation moveAnimation = moveObjects[i].GetComponent<Animation>();
			if(moveAnimation != null)
			{
				// Stopping their animations keeps them from overriding the scripted blend.
				moveAnimation.Stop();
			}
			
		}

		ratio = 0;
		timer = 0;
		SetObjectsPositions(startPos);
		SetObjectsScale(startScale);
		isAnimating = true;

		delaytimer = delay;
		
		effectCounter++;

	}

	void SetObjectsPositions(Vector3 pos)
	{
		for(int i = 0; i < moveObjects.Length; i++)
		{
			moveObjects[i].transform.localPosition = pos;
		}
	}

	void SetObjectsScale(Vector3 scale)
	{
		for(int i = 0; i < moveObjects.Length; i++)
		{
			moveObjects[i].transform.localScale = scale;
		}
	}
}
