/*
 * Drives one shared dimming overlay through static calls that are reference-counted. Each Show
 * raises showBuffer and each Hide lowers it. Only the first Show, which activates the object and
 * fades in, and the last matching Hide, which fades out, change what is visible. The first
 * instance to wake becomes the shared one and gets an Animation component with the optional enter
 * and exit clips. When there is an exit clip, Hide plays it and leaves the object active, and the
 * object is only deactivated when OnHide is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackOverlay : MonoBehaviour {
	public delegate void ShownEvent();
	public delegate void HiddenEvent();
	
	private const string CLIP_ENTER_NAME = "BlackClipEnter";
	private const string CLIP_EXIT_NAME = "BlackClipExit";
	private const float ALPHA_SHOW = 0.7f; 
	private const float ALPHA_HIDE = 0.1f; 
	
	private static BlackOverlay sharedInstance = null;
	
	private Animation assignedAnimation;
	
	[SerializeField] private AnimationClip enterClip;
	[SerializeField] private AnimationClip exitClip;
	
	private float spriteAlpha;
	
	/// <summary>
	/// Number of Show calls not yet matched by a Hide.
	/// </summary>
	private int showBuffer;
	
	void Awake() {
		if(sharedInstance == null) {
			sharedInstance = this;
		}
		
		VerifyAnimationComponent();
		AttachClipIfNeeded(enterClip, CLIP_ENTER_NAME);
		AttachClipIfNeeded(exitClip, CLIP_EXIT_NAME);
		
		UISprite sprite = GetComponentInChildren<UISprite>();
		// The sprite's authored alpha is remembered as the level that SetVisible(true) restores.
		spriteAlpha = sprite.alpha;
	}
	
	void Start() {
		// Because Start shows the overlay, the scene begins with a count of 1, and one Hide is
		// needed to clear it.
		Show();
	}
	
	void VerifyAnimationComponent() {
		if(assignedAnimation == null) {
			assignedAnimation = base.gameObject.GetComponent<Animation>();
			if(assignedAnimation == null) {
				assignedAnimation = base.gameObject.AddComponent<Animation>();
			}
		}
	}
	
	void AttachClipIfNeeded(AnimationClip clip, string clipName) {
		if(clip != null && assignedAnimation.GetClip(clipName) == null) {
			assignedAnimation.AddClip(clip, clipName);
		}
	}

	bool HasEnterAnimation() {
		return enterClip != null;
	}
	
	bool HasExitAnimation() {
		return exitClip != null;
	}
	
	public static void Show() {
		if(sharedInstance == null) {
			Debug.LogWarning("BlackOverlay object not found.");
			return;
		}
		
		sharedInstance.showBuffer++;
		
		// Nested calls only count. For example Show, Show, Hide leaves the overlay up with a count
		// of 1.
		if(sharedInstance.showBuffer > 1) {
			return;
		}
		
		sharedInstance.gameObject.SetActive(true);
		
		if(sharedInstance.HasEnterAnimation()) {
			UISprite sprite = sharedInstance.GetComponentInChildren<UISprite>();
			// The alpha starts low so the enter clip fades the overlay in from a faint level.
			sprite.alpha = ALPHA_HIDE;
			sharedInstance.assignedAnimation.Stop();
			sharedInstance.assignedAnimation.Play(CLIP_ENTER_NAME);
		} else {
			UISprite sprite = sharedInstance.GetComponentInChildren<UISprite>();
			sprite.alpha = ALPHA_SHOW;
		}
	}
	
	public static void Hide() {
		if(sharedInstance == null) {
			Debug.LogWarning("BlackOverlay object not found.");
			return;
		}
		
		// A Hide with no outstanding Show is ignored, so the count never goes below zero.
		if(sharedInstance.showBuffer == 0) {
			return;
		}
		
		sharedInstance.showBuffer--;
		
		if(sharedInstance.showBuffer > 0) {
			return;
		}
		
		if(sharedInstance.HasExitAnimation()) {
			UISprite sprite = sharedInstance.GetComponentInChildren<UISprite>();
			sprite.alpha = ALPHA_SHOW;
			sharedInstance.assignedAnimation.Stop();
			sharedInstance.assignedAnimation.Play(CLIP_EXIT_NAME);
		} else {
			sharedInstance.gameObject.SetActive(false);
		}
	}

	public void StartHideOverlay(float delay)
	{
		StartCoroutine(HideDelay(delay));
	}

	public IEnumerator HideDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		// This does not call Hide. After the delay it only unpauses through GamePauseHandler.
		GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
	}

	public static BlackOverlay Instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	public HiddenEvent onHiddenEvent;
	public ShownEvent onShownEvent;
	
	public void OnShow() {
		if(onShownEvent != null) {
			onShownEvent();
		}
	}
	
	public void OnHide() {
		if(onHiddenEvent != null) {
			onHiddenEvent();
		}
		
		// This deactivates the shared instance, not necessarily the object that received the call.
		sharedInstance.gameObject.SetActive(false);
	}
	
	public static void SetVisible(bool visibility) {
		if (sharedInstance == null) {
			return;
		}
		
		// GetObject needs a shared instance, which the check above ensures. While the overlay is
		// inactive, its alpha is left alone.
		if (!GetObject().activeSelf) {
			return;
		}
		
		UISprite sprite = sharedInstance.GetComponentInChildren<UISprite>();
		
		if (visibility) {
			sprite.alpha = sharedInstance.spriteAlpha;
		} else {
			sprite.alpha = 0f;
		}
	}
	
	public static GameObject GetObject() {
		return sharedInstance.gameObject;
	}
	
	public static bool IsActive() {
		if(sharedInstance == null) {
			return false;
		}
		
		return sharedInstance.gameObject.activeSelf;
	}
}
