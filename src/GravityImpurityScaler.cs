/*
 * Grows the local scale and moves the local position from their start values to their end values
 * over duration seconds, after Play, called from Awake, snaps both to the start values.
 */
using UnityEngine;

public class GravityImpurityScaler : MonoBehaviour {
	[SerializeField] Vector3 startScale = Vector3.zero;
	[SerializeField] Vector3 endScale = Vector3.one;
	[SerializeField] bool startOnAwake = true;
	[SerializeField] float duration = 1f;

	[SerializeField] Vector3 startPosition = Vector3.zero;
	[SerializeField] Vector3 endPosition = Vector3.zero;

	bool playing;
	float timer;

	void Awake() {
		if (startOnAwake) {
			Play();
		}
	}

	void Update(){
		if (playing == true) {
			timer += Time.deltaTime;
			float normalizedTime = Mathf.Clamp(timer/duration, 0f, 1f);
			
			// Update values
			if(normalizedTime >= 1f) {
				timer = 0f;
				
				// Playing stops here, but the writes below still run this frame with a fraction of
				// 1, so the object ends exactly on endScale and endPosition.
				playing = false;
			}

			transform.localScale = Vector3.Lerp(startScale, endScale, normalizedTime);
			transform.localPosition = Vector3.Lerp(startPosition, endPosition, normalizedTime);
		}
	}

	void Play() {
		transform.localScale = startScale;
		transform.localPosition = startPosition;
		playing = true;
		timer = 0f;
	}
}
