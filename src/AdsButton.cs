using UnityEngine;

/// <summary>
/// The watch-a-video button of the heart screens.
/// </summary>
public class AdsButton : MonoBehaviour {
	public void SelfActive(bool active) {
		gameObject.SetActive(active);
	}
}
