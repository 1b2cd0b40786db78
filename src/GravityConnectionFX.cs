/*
 * StartConnection turns the connector toward the target and sets its x scale to zero. Update then
 * grows the x scale to the start-to-target distance over stretchTime. At full length the connector
 * deactivates and is either destroyed or handed to its parent through SendMessage.
 */
using UnityEngine;

public class GravityConnectionFX : MonoBehaviour {
	private float stretchTime = 0.3f;
	private Vector3 startPos;
	private Vector3 endPos;
	private float endscale = 1.0f;
	private float timer;
	
	private bool connecting = false;
	
	[SerializeField]
	private bool destroyOnEnd = true;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (connecting)
		{
			timer += Time.deltaTime;

			float progress = Mathf.Clamp(timer/stretchTime, 0f, 1f);
			// A distance of 3 at 0.15 seconds gives progress 0.5 and an x scale of 1.5.
			float newscale = progress * endscale;
			transform.localScale = new Vector3(newscale, 1f, 1f);
			
			if (progress >= 1.0f)
			{
				connecting = false;
				gameObject.SetActive(false);
				if (destroyOnEnd)
				{
					Destroy(gameObject);
				}
				else
				{
					// When destroyOnEnd is cleared, this needs a parent that has a
					// ReturningConnector receiver.
					transform.parent.SendMessage("ReturningConnector", gameObject);
				}
			}
		}
	}
	
	public void StartConnection(Vector3 start, Vector3 target)
	{
		connecting = true;
		timer = 0.0f;
				
		startPos = start;
		endPos = target;
		endPos.z = startPos.z;
		endscale = Vector3.Distance(startPos, endPos);
	
		float angle = Mathf.Atan2(endPos.y - startPos.y, endPos.x - startPos.x);
		angle *= Mathf.Rad2Deg;
		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		
		transform.localScale = new Vector3(0f, 1f, 1f);
	}
}
