/*
 * Places a marker on a target position and, when rotate is set, spins its sprite child clockwise.
 * Show and Hide toggle only that child, so this object itself stays active.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour {
	[SerializeField] private GameObject spriteObject;
	[SerializeField] private bool rotate;
	[SerializeField] private float rotateSpeed = 10.0f;
	
	void Start() {
	}
		
	void Update() {
		if (rotate) {
			RotateSprite();
		}
	}
	
	private void RotateSprite() {
		if (spriteObject != null) {
			Quaternion rot = spriteObject.transform.localRotation;
			Vector3 euler = rot.eulerAngles;
			// Subtracting from z turns the sprite clockwise at rotateSpeed degrees per second,
			// independent of frame rate.
			euler.z -= rotateSpeed * Time.deltaTime;
			rot.eulerAngles = euler;
			spriteObject.transform.localRotation = rot;
		}
	}
	
	public void SetTarget(GameObject targetObject) {
		if (targetObject != null) {
			gameObject.transform.position = targetObject.transform.position;
		}
	}
	
	public void SetTarget(Vector3 position) {
		gameObject.transform.position = position;
	}
	
	public void Hide() {
		if (spriteObject != null) {
			spriteObject.SetActive(false);
		}
	}
	
	public void Show() {
		if (spriteObject != null) {
			spriteObject.SetActive(true);
		}
	}
}
