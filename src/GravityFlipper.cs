/*
 * Animates a mirror of the x scale over time and tracks which side is showing. Flip records a
 * start x and a target x, and Update lerps between them; every write goes through SetXScale, which
 * updates the flipped flag and the z scale when the sign of x crosses zero.
 */
using UnityEngine;

public class GravityFlipper : MonoBehaviour {
	[SerializeField] float flipSpeed = 10f;

	bool flipped;
	bool isFlipping;
	float originalXscale;
	float startX;
	float endX;

	float timer;
	float duration;

	public bool Flipped {
		get{
			return this.flipped;
		}
	}

	public bool IsFlipping {
		get{
			return this.isFlipping;
		}
	}

	void Awake() {
		this.flipped = false;
		this.isFlipping = false;
		this.originalXscale = transform.localScale.x;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (IsFlipping) {
			timer += Time.deltaTime;
			
			// Get normalized time
			float normalizedTime = Mathf.Clamp(timer/duration, 0f, 1f);
			
			float newX = Mathf.Lerp(startX, endX, normalizedTime);
			
			SetXScale(newX);
			
			// Check if we are done here
			if (normalizedTime >= 1f) {
				isFlipping = false;
			}
		}
	}

	// Setts the x scale of the transform
	void SetXScale(float newXScale) {
		Vector3 newScale = transform.localScale;
		float oldX = newScale.x;
		newScale.x = newXScale;

		// Only a sign crossing changes flipped and z; writes that stay on the same side leave both
		// as they were.
		if (oldX >= 0f && newXScale < 0f) {
			newScale.z = -1f;
			flipped = true;
		}

		if (oldX < 0f && newXScale >= 0f) {
			newScale.z = 0f;
			flipped = false;
		}

		transform.localScale = newScale;
	}

	// Interfac

	public void Flip() {
		// A flip that is already running is neither restarted nor reversed.
		if (IsFlipping) {
			return;
		}

		isFlipping = true;
		timer = 0f;
		
		Vector3 newScale = transform.localScale;
		startX = newScale.x;
		// A positive x goes to minus the original scale, and a zero or negative x goes back to
		// plus it.
		endX = startX > 0f ? -originalXscale: originalXscale;
		
		// The time covers the full swing at flipSpeed per second: an original x of 1 and a speed
		// of 10 give 2/10 = 0.2 seconds.
		duration = Mathf.Abs(2*originalXscale)/flipSpeed;
	}

	public void UnFlip() {
		flipped = false;
		SetXScale(originalXscale);
	}
}
