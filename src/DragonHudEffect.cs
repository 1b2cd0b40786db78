/*
 * Carries a source object along one or two legs. StartMoving reparents the source under this
 * object, moves its children to the goal-effects layer and foreground sorting, and tweens this
 * object to the end point at speed units per second. An optional delay holds both the tween and
 * the travel timer. StartPath queues a second leg that Update starts from the current position;
 * after the last leg, this object is destroyed together with the carried source.
 */
using UnityEngine;

public class DragonHudEffect : MonoBehaviour {
	
	[SerializeField] private GravityTweenMover moveTweener = null;
	
	[SerializeField] private float speed = 0f;
	
	private Vector3 startTweenPos = Vector3.zero;
	private Vector3 endTweenPos = Vector3.zero;
	private Vector3 offset2 = Vector3.zero;
	private Vector3 endTweenPos2 = Vector3.zero;
	private int endIndex = 0;
	private float timer = 0f;
	private bool playing = false;
	
	private float delayStartTimer = 0.0f;
	
	private float duration = 0.5f;
	public float TravelTime{
		get{ 
			return duration;
		}
	}
	
	public void StartMoving(GameObject source, Vector3 endPos, float delay = 0f){
		delayStartTimer = delay;
		
		Vector3 startPos = source.transform.position;
		endPos.z = startPos.z;
		transform.position = startPos;
		source.transform.parent = transform;
		source.transform.localPosition = Vector3.zero;
		source.transform.eulerAngles = Vector3.zero;
		ChangeLayersRecursively(source, "GravityGoalEffects");
				
		float newDistance = Vector3.Distance(endPos, startPos);
		// Travel time follows distance: 6 units at speed 12 gives 0.5 seconds.
		duration = newDistance / speed;
		timer = 0f;
		playing = true;
		
		gameObject.SetActive(true);
		foreach (SpriteRenderer spriteRenderer in source.GetComponentsInChildren<SpriteRenderer>(true))
		{
			spriteRenderer.sortingLayerName = "Foreground";
		}
		
		// The offset's side follows which horizontal half the start is in, and it is reduced near
		// the edges: x 4 gives 1.5 * 0.8 = 1.2, and x -2 gives -1.5.
		Vector3 newOffset = new Vector3(-1.5f, 0f, 0f);
		if (startPos.x > 0f)
		{
			newOffset.x = 1.5f;
		}
		if (Mathf.Abs(startPos.x) > 3f)
		{
			newOffset.x *= 0.8f;
		}
		SetOffset(newOffset);
		startTweenPos = startPos;
		endTweenPos = endPos;
		if(delayStartTimer <= 0f)
		{
			StartTweener();
		}
	}
	
	public void StartPath(GameObject source, Vector3 pos1, Vector3 pos2, float delay = 0f){
		// endIndex is set before StartMoving so that SetOffset inside it already sees a pending
		// second target.
		endTweenPos2 = pos2;
		endIndex = 1;
		StartMoving(source, pos1, delay);
		
		duration *= 2f;
		endTweenPos2.z = startTweenPos.z;
		// Zeroing the offset also clears offset2, because a second target is pending.
		SetOffset(Vector3.zero);
	}
	
	public void SetOffset (Vector3 offset)
	{
		moveTweener.SetOffset (offset);
		if (HasOtherTarget())
		{
			offset2 = offset;
		}
	}
	
	private void StartTweener()
	{
		moveTweener.StartMoving(startTweenPos, endTweenPos, duration);
	}
	
	void Update () {
		if (playing)
		{
			// delaying
			if(delayStartTimer > 0f)
			{
				delayStartTimer -= Time.deltaTime;
				if(delayStartTimer <= 0f)
				{
					StartTweener();
				}
				// Returning here keeps the travel timer at zero until the delay is over.
				return;
			}
			
			
			timer += Time.deltaTime;
			if (timer > duration)
			{
				if (HasOtherTarget())
				{
					MoveToNextTarget();
				}
				else
				{
					gameObject.SetActive(false);
					Destroy(gameObject);
					playing = false;
				}
			}
		}
	}
	
	private void MoveToNextTarget()
	{
		// Dropping endIndex to zero makes the next timeout the final one.
		endIndex--;
		startTweenPos = transform.position;
		endTweenPos = endTweenPos2;
		
		float newDistance = Vector3.Distance(startTweenPos, endTweenPos2);
		duration = newDistance / speed;
		timer = 0f;
		playing = true;
		
		StartTweener();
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
	
	private bool HasOtherTarget()
	{
		return endIndex > 0;
	}
	
}
