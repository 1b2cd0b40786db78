using UnityEngine;

/// <summary>
/// Only logs input callbacks; these handlers are found by name, so renaming them stops the logging.
/// </summary>
public class Touchable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDragOver() {
		Debug.Log("OnDragOver");
	}

	void OnDragStart() {
		Debug.Log("OnDragStart");
	}

	void OnHover(bool isOver) {
		Debug.Log("OnHover " + isOver);
	}

	void OnPress(bool isPressed) {
		Debug.Log("OnPress " + isPressed);
	}

	void OnClick() {
		Debug.Log("OnClick");
	}
}
