/*
 * Moves its transform in a straight line from a start to a target at a set speed, in local or
 * world space, and does nothing while paused. StartMoving works out the travel time and Update
 * lerps along it. On arrival Update fires onMoveFinished once, and every frame it copies the world
 * position onto any objects attached with AddToMoveObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityMover : PausableObject {

	// Delegates
	public delegate void MoveFinished();

	//Member variables

	[SerializeField] float speed;
	[SerializeField] bool useLocalPosition;
	[SerializeField] bool playOnAwake;
	[SerializeField] Vector3 target;
	[SerializeField] Vector3 start;
	
	float timer;
	float travelTime;
	bool moving;

	public MoveFinished onMoveFinished;
	private List<GameObject> moveObjectList;

	void Awake() {
		moveObjectList = null;
	}

	void Start () {
		// Start and OnEnable both begin the serialized move, so the move plays again each time the
		// object is enabled.
		if (playOnAwake) {
			StartMoving(target, start, speed);
		}
	}

	void OnEnable() {
		if (playOnAwake) {
			StartMoving(target, start, speed);
		}
	}
	
	public void Update() {
		if (IsPaused) {
			return;
		}

		if (Moving) {
			timer += Time.deltaTime;
			float normalizedTime = Mathf.Clamp(timer/travelTime, 0f, 1f);
			
			// Calculate new position
			Vector3 curPos = Vector3.Lerp(start, target, normalizedTime);
			
			// Update position based on the curve
			if (useLocalPosition) {
				transform.localPosition = curPos;
			}else{
				transform.position = curPos;
			}
			
			// Check if we are done here
			if (normalizedTime >= 1f) {
				// Moving is cleared before the callback runs, so a handler can call StartMoving to
				// chain another move.
				moving = false;
				if (onMoveFinished != null) {
					onMoveFinished();
				}
			}

			// This also runs on the arriving frame, so attached objects end on the final position.
			SyncMoveObjectPositions();
		}
	}

	public void StartMoving(Vector3 target, float speed) {
		this.speed = speed;
		this.target = target;
		if (useLocalPosition) {
			start = transform.localPosition;
		}else {
			start = transform.position;
		}

		// The target takes the z of start, so the move stays in start's depth plane and the time
		// depends on x and y only.
		this.target.z = start.z;
		// Travel time is distance over speed: from (0,0) to (3,4) at speed 5 it takes 1 second.
		travelTime = Vector3.Distance(start, this.target)/speed;

		timer = 0f;
		moving = true;
	}

	public void StartMoving(Vector3 target, Vector3 start, float speed) {
		this.speed = speed;
		this.target = target;
		if (useLocalPosition) {
			this.start = start;
		}else {
			this.start = start;
		}

		this.target.z = this.start.z;
		travelTime = Vector3.Distance(this.start, this.target)/speed;
		
		timer = 0f;
		moving = true;
	}

	public bool Moving {
		get{
			return this.moving;
		}
	}

	public void AddToMoveObjects(GameObject newObject) {
		if (moveObjectList == null) {
			moveObjectList = new List<GameObject>();
		}

		moveObjectList.Add(newObject);
	}

	public void SyncMoveObjectPositions() {
		if (moveObjectList != null) {
			Vector3 position = transform.position;
			for (int i = 0; i < moveObjectList.Count; i++) {
				moveObjectList[i].transform.position = position;
			}
		}
	}

	public void SetSpeed(float newSpeed){
		// A move that is already running keeps the travelTime worked out when it started.
		speed = newSpeed;
	}
}
