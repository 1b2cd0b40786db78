/*
 * Records the transform's local position, scale and rotation and the object's active flag once,
 * and can restore them later. Only the first SetupStartingValues call records anything, and
 * ReturnStartingValues does nothing until that has happened.
 */
using UnityEngine;

public class GravityAnimatedWings : MonoBehaviour {

	private Vector3 startPos;
	private bool startActive;
	private Vector3 startScale;
	private Quaternion startRotation;

	private bool startSetup;

	void Awake() {
		startSetup = false;	
	}

	public void SetupStartingValues() {

		if (startSetup) { return; }

		startPos = transform.localPosition;
		startActive = gameObject.activeSelf;
		startScale = transform.localScale;
		startRotation = transform.localRotation;

		startSetup = true;
	}

	public void ReturnStartingValues() {
		if (startSetup) {
			transform.localPosition = startPos;
			gameObject.SetActive(startActive);
			transform.localScale = startScale;
			transform.localRotation = startRotation;
		}
	}
}
