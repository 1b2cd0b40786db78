/*
 * Speech bubble that hides itself on start and, when shown, plays an enter clip, waits the given
 * seconds, plays an exit clip and deactivates once that clip stops. Clips are added by name to an
 * Animation component created on first use.
 */
using UnityEngine;
using System.Collections;



public class TextBubble : MonoBehaviour 
{
	private const string CLIP_ENTER = "ClipEnter";
	private const string CLIP_EXIT = "ClipExit";
	
	[SerializeField] private LocalizedLabel textLabel;
	[SerializeField] private AnimationClip enterAnim;
	[SerializeField] private AnimationClip exitAnim;
	
	private Animation assignedAnimation;
	
	// Use this for initialization
	void Start () 
	{
		gameObject.SetActive(false);
	}
	
	public void Show(float timeToShow)
	{
		gameObject.SetActive(true);		
		VerifyAnimationComponent();
		AttachClipIfNeeded(enterAnim, CLIP_ENTER);		
		assignedAnimation.Play(CLIP_ENTER);
		StartCoroutine(DelayedHide(timeToShow));
	}
	
	IEnumerator DelayedHide(float delay)
	{
		yield return new WaitForSeconds(delay);
		Hide();
	}
	
	void Hide()
	{
		VerifyAnimationComponent();
		AttachClipIfNeeded(exitAnim, CLIP_EXIT);
		animation.Play(CLIP_EXIT);
		
		StartCoroutine(OnHideEvent());		
	}
	
	IEnumerator OnHideEvent()
	{
		// Polls each frame so the object is deactivated only after the exit clip finishes.
		while (assignedAnimation.isPlaying)
		{
			yield return null;
		}
		
		gameObject.SetActive(false);
	}
	
	void VerifyAnimationComponent()
	{
		if (assignedAnimation == null)
		{
			assignedAnimation = gameObject.AddComponent<Animation>();
		}	
	}
	
	void AttachClipIfNeeded(AnimationClip clip, string clipName)
	{
		// Adds each clip once per name, so repeated Show calls reuse it.
		if (assignedAnimation.GetClip(clipName) == null)
		{
			assignedAnimation.AddClip(clip, clipName);
		}	
	}
}
