/*
 * Sizes the attached camera once at start so its orthographic half-height equals screen height
 * divided by width, times 0.75.
 */
using UnityEngine;

public class GameScaling : MonoBehaviour {
	private const float UNIT_CONSTANT = 0.75f;
	
	private Camera gameCamera;
	
	void Awake () {
		this.gameCamera = GetComponent<Camera>();
	}
	
	void Start() {
		UpdateCameraSize();
	}
	
	private void UpdateCameraSize() {
		this.gameCamera.orthographicSize = ((float) Screen.height / (float) Screen.width) * UNIT_CONSTANT;
	}
}
