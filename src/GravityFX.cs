using UnityEngine;

/// <summary>
/// Drives optional scale, rotation, position and colour tracks from Update; each track is switched
/// off in Awake if its value and timing arrays are empty or differ in length.
/// </summary>
public class GravityFX : PausableObject {
	// Delegates
	public delegate void AnimationEffectEnded();

	// Scaling
	[SerializeField]
	public bool hasScaling;
	[SerializeField]
	public Vector3[] scaleSet;
	[SerializeField]
	public float[] scaleTiming;
	[SerializeField]
	public float scaleInterval;
	int scaleIdx;
	float scaleTimer;

	// Rotation
	[SerializeField]
	public bool hasRotation;
	[SerializeField]
	public Vector3 rotationAngles;
	[SerializeField]
	public Vector3 rotationSpeed;

	// Positioning
	[SerializeField]
	public bool hasPositioning;
	[SerializeField]
	public Vector3[] positionSet;
	[SerializeField]
	public float[] positionTiming;
	[SerializeField]
	public float posInterval;
	protected int posIdx;
	protected float posTimer;
	protected Vector3 prevPosition;

	// Color
	[SerializeField]
	public bool hasColors;
	[SerializeField]
	public Color[] colorSet;
	[SerializeField]
	public float[] colorTiming;
	[SerializeField]
	public float colorInterval;
	int colorIdx;
	float colorTimer;
	SpriteRenderer sprRenderer;

	// General
	[SerializeField]
	public bool loop = true;
	[SerializeField]
	public bool destroyOnEnd;
	public AnimationEffectEnded onAnimationEnded;

	bool ended;

	bool isPlayCounterSFX;
	
	public bool IsPlayCounterSFX{
		set{
			this.isPlayCounterSFX = value;
		}
	}
	
	
	// Initializes scaling, positioning and other values
	void Awake() {
		// Scaling initialize
		scaleIdx = 0;
		scaleTimer = 0;
		// This overwrites any inspector value, so after Awake the effect always loops and
		// OnEffectEnded returns early unless loop is set false later.
		loop = true;

		if (hasScaling) {
			if (scaleSet.Length <= 0 || scaleTiming.Length <= 0 || scaleSet.Length != scaleTiming.Length) {
				Debug.LogWarning("Wrong SCALE values - Check scale set and timing");
				hasScaling = false;
			}
		}

		// Positioning initialize
		posIdx = 0;
		posTimer = 0;
		if (hasPositioning) {
			if (positionSet.Length <= 0 || positionTiming.Length <= 0 || positionSet.Length != positionTiming.Length) {
				Debug.LogWarning("Wrong POSITION values - Check position set and timing");
				hasPositioning = false;
			}
		}

		// Color initialize
		colorIdx = 0;
		colorTimer = 0;
		if (hasColors) {
			if (colorSet.Length <= 0 || colorTiming.Length <= 0 || colorSet.Length != colorTiming.Length) {
				Debug.LogWarning("Wrong COLOR values - Check position set and timing");
				hasColors = false;
			}else {
				sprRenderer = GetComponent<SpriteRenderer>();
				if (sprRenderer == null) {
					Debug.LogWarning("GravityFX " + gameObject.name + " needs a sprite renderer");
					hasColors = false;
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Updates the scaling, positioning...
	void Update ()
	{
		if (IsPaused) {
			return;
		}

		// Scale update
		if (hasScaling) {
			UpdateScaling();
		}
		// Rotation update
		if (hasRotation) {
			UpdateRotation();
		}
		// Position update
		if (hasPositioning) {
			UpdatePosition();
		}
		// Colors update
		if (hasColors) {
			UpdateColors();
		}
	}

	// Updates the scaling
	void UpdateScaling() {
		scaleTimer += Time.deltaTime;

		float timing = scaleTiming[scaleIdx];
		float normalizedTime = Mathf.Clamp(scaleTimer/timing, 0, 1);
		Vector3 newValue = scaleSet[scaleIdx];
		// Step 0 lerps from the last entry, so a looping scale set wraps smoothly from the end
		// back to the start.
		int prevValueidx = scaleIdx == 0 ? scaleSet.Length - 1 : scaleIdx - 1;
		Vector3 prevValue = scaleSet[prevValueidx];

		transform.localScale = Vector3.Lerp(prevValue, newValue, normalizedTime);

		if (normalizedTime >= 1) {
			// Reset timer for followin index
			scaleTimer = 0;

			// Increase or reset index
			scaleIdx++;
			if (scaleIdx >= scaleSet.Length) {
				scaleIdx = 0;
				// Fires at the end of every pass; OnEffectEnded keeps the callback and destroy to
				// a single time.
				OnEffectEnded();
			}
		}
	}

	// Updates the rotations
	void UpdateRotation() {
		Vector3 curAngle = transform.eulerAngles;
		curAngle.x += (rotationAngles.x*rotationSpeed.x) * Time.deltaTime;
		curAngle.y += (rotationAngles.y*rotationSpeed.y) * Time.deltaTime;
		curAngle.z += (rotationAngles.z*rotationSpeed.z) * Time.deltaTime;
		transform.eulerAngles = new Vector3(curAngle.x, curAngle.y, curAngle.z);
	}

	protected virtual void UpdatePosition() {
		// Once the last point is reached, posTimer counts down the posInterval pause before the
		// path restarts at index 0.
		if(posIdx >= positionSet.Length) {
			posTimer -= Time.deltaTime;
			if(posTimer <= 0) {
				posTimer = 0f;
				posIdx = 0;
				OnEffectEnded();
			}

			return;
		}

		posTimer += Time.deltaTime;

		// Get the timing for cur, prev position
		float timing = positionTiming[posIdx];
		float normalizedTime = Mathf.Clamp(posTimer/timing, 0, 1);
		
		// Get cur position
		Vector3 pos = positionSet[posIdx];
		
		// Assign new position
		transform.localPosition = Vector3.Lerp(prevPosition, pos, normalizedTime);      
		
		// Update when we reach the destination point
		if (normalizedTime >= 1) {
			prevPosition = transform.localPosition;
			posTimer = 0;
			posIdx++;
			
			if(posIdx >= positionSet.Length) {
				posTimer = posInterval;
			}
		}
	}

	// Updates the color
	void UpdateColors() {
		colorTimer += Time.deltaTime;

		// Check if we must change color
		if (colorTimer >= colorTiming[colorIdx]) {
			colorTimer = 0;
			colorIdx++;
			// Reaching the end of the colour list wraps to index 0, so the first colour is applied
			// again as the pass ends.
			if (colorIdx >= colorTiming.Length) {
				colorIdx = 0;
				OnEffectEnded();
			}

			sprRenderer.color = colorSet[colorIdx];
		}
	}
	
	// Interface
	// Manually sets all the GravityFX values
	public void ResetFX() {
		scaleIdx = 0;
		scaleTimer = 0;

		posIdx = 0;
		posTimer = 0;

		colorIdx = 0;
		colorTimer = 0;

		ended = false;

		// Gives the first position step its starting point, so call this after the object is
		// placed.
		prevPosition = transform.localPosition;
	}

	// Shows the GravityFX
	public void Show() {
		ResetFX();
		gameObject.SetActive(true);
	}

	// Hides the GravityFX
	public void Hide() {
		gameObject.SetActive(false);
		ResetFX();
	}

	// Sets the parent of the GravityFX object
	public void SetParent(GameObject parentObj) {
		// Snaps the effect onto the new parent's origin.
		transform.parent = parentObj.transform;

		// Reset positioning
		transform.localPosition = Vector3.zero;
	}

	// Destroys the effect
	public void Destroy() {
		// Destroy game object
		DestroyImmediate(gameObject);
	}

	// Called when the GravityFX ends an iteration
	protected void OnEffectEnded() {
		// A looping effect never reports an end, and the ended flag makes sure the callback runs
		// once even when several tracks finish.
		if (loop) {
			return;
		}

		if (ended) {
			return;
		}

		ended = true;

		if (onAnimationEnded != null) {
			onAnimationEnded();
		}

		if (destroyOnEnd) {
			// Destroyed right away, so nothing on this object should run after the callback.
			Destroy();
		}
	}
}
