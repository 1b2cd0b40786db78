/*
 * Plays a scripted shake: pressing S or calling StartShake steps an index through pathPoints and
 * rotationAngles together, easing local position and z rotation from the current pose toward each
 * entry. A step lasts moveDurations at that index, or 0.2 seconds past its end, and the next step
 * starts only when both lerps finish. The sequence stops once the index passes the end of both
 * arrays.
 */
using UnityEngine;

public class GravityShaker : MonoBehaviour {
	[SerializeField]
	private Vector3[] pathPoints;
	[SerializeField]
	private float[] rotationAngles;
	[SerializeField]
	private float[] moveDurations;
	
	private int pathIdx;
	private float timer;
	private float duration;
	private bool animating;
	private bool animatePath;
	private bool animateAngles;
	
	private Vector3 startPoint;
	private Vector3 endPoint;
	
	private float startAngle;
	private float endAngle;

	void Awake () {
		ResetVariables();
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.S)) {
			StartShake();
		}
		
		if(animating) {
			
			float td = Time.deltaTime;
			
			// Both lerps sample at timer plus this frame's delta because timer is advanced only
			// afterwards; a lerp that is switched off reports done, so it never holds up the step.
			bool a = LerpAngles(td);	
			bool b = LerpPositions(td);
			
			timer += td;
			
			if(a && b) {
				SetPathIndex(pathIdx + 1);
			}
		}
	}
	
	bool LerpAngles(float deltaTime) {
		if(!animateAngles) return true;
		
		float tt = timer + deltaTime;
		
		float ratio = Mathf.Clamp(tt / duration, 0f, 1f);
		
		float angle = Mathf.LerpAngle(startAngle, endAngle, ratio);
		Vector3 angles = transform.eulerAngles;
		angles.z = angle;
		
		transform.eulerAngles = angles;
		
		return ratio >= 1f;
	}
	
	bool LerpPositions(float deltaTime) {
		if(!animatePath) return true;
		
		float tt = timer + deltaTime;
		
		float ratio = Mathf.Clamp(tt / duration, 0f, 1f);
		
		Vector3 position = Vector3.Lerp(startPoint, endPoint, ratio);
		
		transform.localPosition = position;
		
		return ratio >= 1f;
	}
	
	void ResetVariables() {
		pathIdx = 0;
		timer = 0f;
		duration = 0f;
		animating = false;
		
		animatePath = false;
		animateAngles = false;
	}
	
	void SetPathIndex(int newIdx) {
		
		if(newIdx < 0) {
			ResetVariables();
			return;
		}
		
		// With three pathPoints and one rotationAngle, index 0 moves and rotates, indexes 1 and 2
		// only move, and index 3 ends the sequence.
		animatePath = newIdx < pathPoints.Length;
		
		if(animatePath) {
			pathIdx = newIdx;
			
			startPoint = transform.localPosition;
			endPoint = pathPoints[newIdx];
		}
		
		animateAngles = newIdx < rotationAngles.Length;
		
		if(animateAngles) {
			pathIdx = newIdx;
			
			startAngle = transform.eulerAngles.z;
			endAngle = rotationAngles[newIdx];
		}
		
		animating = animatePath || animateAngles;
		
		if(animating) {
			
			timer = 0f;
			
			if(pathIdx < moveDurations.Length) {
				duration = moveDurations[pathIdx];
			}
			else {
				duration = 0.2f;
			}
		}
	}
	
	public void StartShake() {
		ResetVariables();
		SetPathIndex(0);
	}
}
