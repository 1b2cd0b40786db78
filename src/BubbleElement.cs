/*
 * Scales an element in and out with a small overshoot, and swaps its text only while it is fully
 * hidden. Show and Hide fill two parallel lists of step durations and target scales; Update walks
 * them, lerping from the scale at the start of each step toward that step's target, and EndScaling
 * snaps to the exact final size. SetText records the pending text and hides the element first if
 * it is visible. Once the scale-down ends, AdjustTextOnHide rebuilds the text children and calls
 * Show. Text is built by the last GravitySpriteText given to SetText, or else by the
 * GravityEffectsHandler singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class BubbleElement : MonoBehaviour {
	/// <summary>
	/// Step lengths come from this total: 0.5 * 0.75 = 0.375s for a main step and 0.5 * 0.25 =
	/// 0.125s for a short step. With the default normalScale of 0.8, the overshoot target is 0.8 *
	/// 1.2 = 0.96.
	/// </summary>
	private const float SCALE_TIME = 0.5f;
	private const float SHORT_TIME_RATIO = 0.25f;
	private const float MAIN_TIME_RATIO = 0.75f;
	private const float OVERSHOOT_SCALE_RATIO = 1.2f;
	private const float HIDDEN_SCALE_RATIO = 0.0f;
	
	private enum ScaleMode {SHOWN,SCALE_UP,SCALE_DOWN,HIDDEN};
	
	[SerializeField] private Vector2 normalScale = new Vector2(0.8f, 0.8f);
	[SerializeField] private GameObject textObject;
	[SerializeField] private float textWidth = 2.75f;
	private Vector2 startScale = Vector2.one;
	private Vector2 endScale = Vector2.one;
	private float timer;
	/// <summary>
	/// Index i in this list and in scaleTargets describes one step: it lasts scaleTimes[i] seconds
	/// and ends at scaleTargets[i].
	/// </summary>
	private List<float> scaleTimes = new List<float>();
	private List<Vector2> scaleTargets = new List<Vector2>();
	private int scaleIndex;
	private ScaleMode mode = ScaleMode.HIDDEN;
	private string currentText = string.Empty;
	private string nextText = string.Empty;
	private GravitySpriteText textSource;
	
	void Awake() {
	}
	
	void Update() {
		if (mode == ScaleMode.SCALE_DOWN || mode == ScaleMode.SCALE_UP) {
			// After the final step, scaleIndex equals the list count, so this check calls
			// EndScaling on the next frame.
			if (scaleIndex >= scaleTimes.Count || scaleIndex >= scaleTargets.Count) {
				EndScaling();
				return;
			}
			timer += Time.deltaTime;
			float ratio = Mathf.Clamp(timer/scaleTimes[scaleIndex], 0.0f, 1.0f);
			Vector2 newScale = Vector2.Lerp(startScale, scaleTargets[scaleIndex], ratio);
			SetScale(newScale);
			if (timer >= scaleTimes[scaleIndex]) {
				scaleIndex++;
				// The next step lerps from wherever this step left the scale.
				startScale = transform.localScale;
				if (scaleIndex > scaleTimes.Count || scaleIndex > scaleTargets.Count) {
					EndScaling();
				}
			}
		}
	}
	
	/// <summary>
	/// When a scale-down ends, pending text is applied here, which may start Show again.
	/// </summary>
	private void EndScaling() {
		if (mode == ScaleMode.SCALE_DOWN) {
			SetScale(normalScale * HIDDEN_SCALE_RATIO);
			mode = ScaleMode.HIDDEN;
			AdjustTextOnHide();
		}
		else if (mode == ScaleMode.SCALE_UP) {
			SetScale(normalScale);
			mode = ScaleMode.SHOWN;
		}
	}
	
	/// <summary>
	/// This only acts while hidden or scaling down, so calls made while shown or scaling up are
	/// ignored. From hidden it takes two steps: 0.375s up to the overshoot, then 0.125s back to
	/// normalScale. A scale-down that is cut short goes straight from the current scale to
	/// normalScale in 0.375s.
	/// </summary>
	public void Show() {
		if (mode == ScaleMode.SCALE_DOWN || mode == ScaleMode.HIDDEN) {
			scaleTimes.Clear();
			scaleTargets.Clear();
			timer = 0.0f;
			scaleIndex = 0;
			startScale = transform.localScale;
			if (mode == ScaleMode.HIDDEN) {
				scaleTimes.Add(SCALE_TIME * MAIN_TIME_RATIO);
				scaleTimes.Add(SCALE_TIME * SHORT_TIME_RATIO);
				scaleTargets.Add(normalScale * OVERSHOOT_SCALE_RATIO);
				scaleTargets.Add(normalScale);
			}
			else if (mode == ScaleMode.SCALE_DOWN) {
				scaleTimes.Add(SCALE_TIME * MAIN_TIME_RATIO);
				scaleTargets.Add(normalScale);
			}
			if (scaleTargets.Count > 0) {
				endScale = scaleTargets[0];
			}
			mode = ScaleMode.SCALE_UP;
		}
	}	
	
	/// <summary>
	/// This mirrors Show. From shown it swells for 0.125s to the overshoot, then shrinks to zero
	/// over 0.375s. A scale-up that is cut short shrinks straight to zero in 0.375s.
	/// </summary>
	public void Hide() {
		if (mode == ScaleMode.SCALE_UP || mode == ScaleMode.SHOWN) {
			scaleTimes.Clear();
			scaleTargets.Clear();
			timer = 0.0f;
			scaleIndex = 0;
			startScale = transform.localScale;
			if (mode == ScaleMode.SHOWN) {
				scaleTimes.Add(SCALE_TIME * SHORT_TIME_RATIO);
				scaleTimes.Add(SCALE_TIME * MAIN_TIME_RATIO);
				scaleTargets.Add(normalScale * OVERSHOOT_SCALE_RATIO);
				scaleTargets.Add(normalScale * HIDDEN_SCALE_RATIO);
			}
			else if (mode == ScaleMode.SCALE_UP) {
				scaleTimes.Add(SCALE_TIME * MAIN_TIME_RATIO);
				scaleTargets.Add(normalScale * HIDDEN_SCALE_RATIO);
			}
			mode = ScaleMode.SCALE_DOWN;
		}
	}
	
	/// <summary>
	/// Only x and y change; the z scale is kept.
	/// </summary>
	public void SetScale(Vector2 scale) {
		Vector3 s = transform.localScale;
		s.x = scale.x;
		s.y = scale.y;
		transform.localScale = s;
	}
	
	public void SetText(string newText, GravitySpriteText source) {
		textSource = source;
		SetText(newText);
	}
	
	/// <summary>
	/// Passing the same string as the current text does nothing. Null or empty clears the text and
	/// hides the element, and it stays hidden because AdjustTextOnHide ignores an empty pending
	/// text. Other text waits for the scale-down to end if the element is visible, and is applied
	/// at once if it is already hidden.
	/// </summary>
	public void SetText(string newText) {
		if (currentText == newText) {
			return;
		}
		if (string.IsNullOrEmpty(newText)) {
			nextText = newText;
			currentText = string.Empty;
			Hide();
			return;
		}
		
		nextText = newText;
		if (mode != ScaleMode.HIDDEN) {
			Hide();
			return;
		}
		
		AdjustTextOnHide();
	}

	private void AdjustTextOnHide() {
		if (currentText == nextText || string.IsNullOrEmpty(nextText)) {
			return;
		}
		GravityUtils.DestroyChildren(textObject);
		
		Vector3 oldPosition = gameObject.transform.position;
		Vector3 oldScale 	= gameObject.transform.localScale;
		
		// Need to set the object someplace we can't see while creating tutorial text, since it override should be working on display size
		// instead of world space. Then reset the proper scale when finished.
		gameObject.transform.position = new Vector3(99.0f, 99.0f, oldPosition.z);
		gameObject.transform.localScale = Vector3.one;
		
		if (textSource != null) {
			textSource.CreateText(nextText, textObject, textWidth);
		} else if (GravityEffectsHandler.Instance != null) {
			GravityEffectsHandler.Instance.CreateTutorialText(nextText, textObject, textWidth);
		} else {
			Debug.Log("Cannot find a text source!");
		}
			
		
		gameObject.transform.position = oldPosition;
		gameObject.transform.localScale = oldScale;
		
		// Recording the new text before Show means a repeated SetText with the same string returns
		// early. It arrives here hidden, so Show plays the two-step entrance with overshoot.
		currentText = nextText;
		nextText = string.Empty;
		Show();
	}
}
