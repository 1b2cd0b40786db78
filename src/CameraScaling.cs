using UnityEngine;

public class CameraScaling : MonoBehaviour {

	private const float BASE_WIDTH = 768;
	private const float BASE_HEIGHT = 1024;

	private void Awake() {
		Camera cam = GetComponent<Camera>();
		// Keeps the visible width equal to a 768x1024 screen's; on 1080x1920 the size scales by
		// 0.75*1.78, about 1.33.
		cam.orthographicSize = cam.orthographicSize * BASE_WIDTH / BASE_HEIGHT * Screen.height / Screen.width;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}
}
