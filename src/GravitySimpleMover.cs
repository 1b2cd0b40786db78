/*
 * Moves the object's world position linearly from start to end over travelTime seconds after
 * StartMoving, then calls onStopped once; Awake zeroes all settings, so callers set them
 * afterwards.
 */
using UnityEngine;


public class GravitySimpleMover : MonoBehaviour {

	public Vector3 start;
	public Vector3 end;
	public float travelTime;
	
	protected float timer;
	protected bool moving;
	
	public delegate void StoppedMoving();
	public StoppedMoving onStopped;
	
	void Awake() {
		start = Vector3.zero;
		end = Vector3.zero;
		travelTime = 0f;
		
		timer = 0f;
		moving = false;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(moving) {
			timer += Time.deltaTime;
			// A travelTime of zero makes the ratio clamp to 1 on the first frame, so the move
			// finishes at once.
			float ratio = Mathf.Clamp(timer / travelTime, 0f, 1f);
			transform.position = Vector3.Lerp(start, end, ratio);
			moving = ratio < 1f;
			if(!moving && onStopped != null) {
				onStopped();
			}
		}
	}
	
	public void StartMoving() {
		timer = 0f;
		moving = true;
	}
	
	public void StopMoving() {
		moving = false;
	}
}
