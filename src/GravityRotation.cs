using UnityEngine;

/// <summary>
/// Spins the local z angle at rotationSpeed degrees per second unless paused.
/// </summary>
public class GravityRotation : PausableObject {
	[SerializeField] float rotationSpeed = 100f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (IsPaused == false) {
			Vector3 rotation = transform.localEulerAngles;
			rotation.z += rotationSpeed * Time.deltaTime;
			transform.localEulerAngles = rotation;
		}
	}
}
