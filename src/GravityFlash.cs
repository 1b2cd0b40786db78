using UnityEngine;

/// <summary>
/// A one-shot flash that scales the child sprite from 0 to 1, then fades its alpha from 1 to 0.
/// </summary>
public class GravityFlash : MonoBehaviour {
	enum FlashState {
		HIDDEN,
		SCALEUP,
		FADING
	};

	[SerializeField] float scaleDuration = 0.1f;
	[SerializeField] float fadeDuration = 0.1f;
	[SerializeField] bool playOnEnable;

	SpriteRenderer renderer;
	FlashState state;
	float timer;

	void OnDisable(){
		// Disabling leaves the flash hidden, so enabling it again starts from a clean state.
		Hide();
	}

	void OnEnable(){
		if(playOnEnable){
			ShowFlash();
		}
	}

	void Hide(){
		Reset();
		SetAlpha(0f);

		state = FlashState.HIDDEN;
	}

	void Reset() {
		timer = 0f;
	}

	// Update is called once per frame
	void Update () {
		if (state == FlashState.SCALEUP) {
			timer += Time.deltaTime;

			// Get normalized time
			float normalizedTime = Mathf.Clamp(timer/scaleDuration, 0f, 1f);

			float newScale = Mathf.Lerp(0f, 1f, normalizedTime);

			SetScale(newScale);

			// Check if we are done here
			if (normalizedTime >= 1f) {
				timer = 0f;
				state = FlashState.FADING;
			}
		} else if (state == FlashState.FADING) {
			timer += Time.deltaTime;

			// Get normalized time
			float normalizedTime = Mathf.Clamp(timer/fadeDuration, 0f, 1f);

			float newAlpha = Mathf.Lerp(1f, 0f, normalizedTime);

			SetAlpha(newAlpha);

			// Check if we are done here
			if (normalizedTime >= 1f) {
				timer = 0f;
				state = FlashState.HIDDEN;
			}
		}
	}

	// Interface

	// Shows the flash
	public void ShowFlash() {
		if (renderer == null) {
			// Looked up lazily, so the scale and alpha setters do nothing until ShowFlash has
			// found a renderer.
			renderer = GetComponentInChildren<SpriteRenderer>();
		}

		// Reset values
		Reset();

		// Setup values
		SetScale(0f);
		SetAlpha(1f);

		// Start scaling up
		state = FlashState.SCALEUP;
	}

	// Sets the scale of the object
	public void SetScale(float newScale) {
		if (renderer != null) {
			// Scales the renderer's own transform rather than this object.
			renderer.transform.localScale = new Vector3(newScale, newScale, 1f);
		}
	}

	// Sets the alpha of the image
	public void SetAlpha(float newAlpha) {
		if (renderer != null) {
			Color newCol = renderer.color;
			newCol.a = newAlpha;
			renderer.color = newCol;
		}
	}
}
