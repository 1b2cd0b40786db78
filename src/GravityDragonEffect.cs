/*
 * Moves a sprite effect through a short list of local waypoints, each reached over its own time,
 * and then ends it after a hold period. Show, ShowBlocker and ShowBlockerWithTimes reset the base
 * state and load the waypoint and timing arrays that the UpdatePosition override steps through.
 * StartAnimation pauses positioning while a copy of a reference object sits under this transform;
 * one second later a coroutine swaps the visible child and resumes.
 */
using UnityEngine;
using System.Collections;

public class GravityDragonEffect : GravityFX {

	[SerializeField]
		public float delayTime;
	public Vector3 firstTarget;
	public Vector3 endTarget;
	public Vector3 delayTarget;
	
	public bool changeLayers;
	private bool isAnimateFirst;
	
	public void Show()
	{
		ResetFX();
		
		loop = false;
		destroyOnEnd = true;
		
		// positionTiming[i] is the time in seconds for the leg to positionSet[i]; here that is 0.2
		// s to firstTarget, then 0.3 s to endTarget.
		positionSet = new Vector3[2]{firstTarget, endTarget};
		positionTiming = new float[2] {0.2f, 0.3f};
		
		hasPositioning = true;
	}
	
	
	public void ShowBlocker()
	{
		ResetFX();
		
		loop = false;
		destroyOnEnd = true;
		
		positionSet = new Vector3[2]{firstTarget, endTarget};
		positionTiming = new float[2] {0.35f, 0.4f};
		
		hasPositioning = true;
	}
	
	public void ShowBlockerWithTimes(float traveltime)
	{
		ResetFX();
		
		loop = false;
		destroyOnEnd = true;
		
		positionSet = new Vector3[3]{firstTarget, endTarget, delayTarget};
		// The third leg to delayTarget takes delayTime seconds, which keeps the effect alive
		// longer before it ends.
		positionTiming = new float[3] {0.35f, traveltime, delayTime};
		
		hasPositioning = true;
	}
	
	public void SetupEffect(GravityElement element)
	{
		SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		if (spriteRenderer != null)
			spriteRenderer.sprite = element.Sprite.sprite;
	}
	
	public void SetupEffect(Sprite elementSprite)
	{
		SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		if (spriteRenderer != null)
			spriteRenderer.sprite = elementSprite;
	}

	protected override void UpdatePosition()
	{
		
		if(isAnimateFirst)
		{
			return;
		}
		
		// After the last leg, posTimer counts down from posInterval, and when it reaches zero the
		// effect ends and the index resets.
		if(posIdx >= positionSet.Length)		// Expire the positioning
		{
			posTimer -= Time.deltaTime;
			if(posTimer <= 0f)
			{
				posTimer = 0f;
				posIdx = 0;
				OnEffectEnded();
			}
		} else									// Still going the positioning
		{
			posTimer += Time.deltaTime;
			float interval = positionTiming[posIdx];
			// For example, interval 0.35 with posTimer 0.175 gives t 0.5, which is halfway between
			// prevPosition and the target; an interval of zero finishes the leg in one frame.
			float t = Mathf.Clamp(posTimer/interval, 0f, 1f);

			Vector3 idealPos = positionSet[posIdx];
			
			this.transform.localPosition = Vector3.Lerp(prevPosition, idealPos, t);
			
			if(t >= 1f)
			{
				// The next leg lerps from this local point into localPosition.
				prevPosition = this.transform.localPosition;
				posTimer = 0f;
				posIdx++;
				if(posIdx >= positionSet.Length)
				{
					posTimer = posInterval;
				}
			}
			else
			{
				// The layer change is reapplied on every mid-leg frame.
				if (changeLayers) {
					ChangeLayersRecursively(gameObject, "GravityGoalEffects");
				}
			}
		}
	}
	
	private void ChangeLayersRecursively(GameObject gameobject, string layerName)
	{
        // Only descendants change layer; the object passed in keeps its own layer.
        for (int i = 0; i < gameobject.transform.childCount; i++)
        {
            GameObject child = gameobject.transform.GetChild(i).gameObject;
            child.layer = LayerMask.NameToLayer(layerName);
            ChangeLayersRecursively(child, layerName);
        }
	}
	
	public void StartAnimation(GameObject referenceObject)
	{
		isAnimateFirst = true;
		CreateSpriteAnimation(referenceObject);
		StartCoroutine(RestartRepositionAfterAnimate(1.0f));
	}
	
	 IEnumerator RestartRepositionAfterAnimate(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Setting the copy's parent appends it as the last child, so index 1 is the copy only when
		// the effect had exactly one child before.
		this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(false);

		isAnimateFirst = false;
		
		yield break;
	}
	
	public void CreateSpriteAnimation(GameObject referenceObject)
	{
		this.transform.GetChild(0).gameObject.SetActive(false);
		GameObject spriteObj = Instantiate(referenceObject) as GameObject;
		spriteObj.transform.parent = this.transform;
		spriteObj.transform.localPosition = Vector3.zero;
	}
}
