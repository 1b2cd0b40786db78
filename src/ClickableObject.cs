using UnityEngine;
using System.Collections;

//
//	ClickableObject.cs
//	Desc: Attach this script onto any game objects that have a Mesh Renderer / Mesh Filter / BoxCollider to
//		  allow them to be clicked on in World Map. They must also have animations assigned to them in the 
//			inspector. 
//


public class ClickableObject : WorldMapObject
{
	private const string CLIP_NAME = "ClipStart_";
	private const string CLIP_NONE = "NONE";

	[SerializeField]
	private AnimationClip[] animSequences;
	private int index = 0;
	private int rootIndex = 0;
	private Animation assignedAnimation;
	private UIEventTrigger eventTrigger;
	private Animator animator;
	//This will not be none if this gameObject already has an Animation component and targeted clip
	//When Animation Component is created and attached to gameObject, defaultAnimClipName will be NONE
	private string defaultAnimClipName = string.Empty; 

	void Start ()
	{
		AttachClipIfNeeded ();
		AttachEventTrigger ();
	}

	private void AttachClipIfNeeded()
	{
		Animation animationC = gameObject.GetComponent<Animation> ();
		if (animationC == null)
		{
			assignedAnimation = gameObject.AddComponent<Animation> ();
			defaultAnimClipName = CLIP_NONE;
		} 
		else 
		{
			assignedAnimation = animationC;
			// Assumes an existing Animation already has a clip; that clip is replayed after a
			// tapped clip ends.
			defaultAnimClipName = assignedAnimation.clip.name;
		}
		for (int i = 0; i < animSequences.Length; i++) 
		{
			// Clips are registered as ClipStart_0, ClipStart_1 and so on, matching index.
			assignedAnimation.AddClip (animSequences [i], CLIP_NAME + i);
		}
	}

	private void AttachEventTrigger()
	{
		eventTrigger = gameObject.AddComponent<UIEventTrigger>();
		EventDelegate onRelease = new EventDelegate (OnObjectClicked);
		eventTrigger.onRelease.Add (onRelease);
	}

	private void OnObjectClicked()
	{
		// Taps are ignored while any tapped clip is still playing.
		if (IsInteracting () == false) 
		{
			StartCoroutine (PlayDefaultAnimWhenFinished ());
			PlayAnim ();
			// Cycles through clips: with three sequences index goes 0, 1, 2, then back to
			// rootIndex.
			this.index = (this.index + 1 < animSequences.Length) ? this.index + 1 : this.rootIndex;
		}
	}

	private bool IsInteracting()
	{
		for (int i = 0; i < animSequences.Length; i++) 
		{
			if (assignedAnimation.IsPlaying (CLIP_NAME + i)) 
			{
				return true;
			}
		}
		return false;
	}

	private void PlayAnim()
	{
		assignedAnimation.Play (CLIP_NAME + index);
		Debug.LogWarning ("On object clicked");
	}

	private IEnumerator PlayDefaultAnimWhenFinished()
	{
		while (assignedAnimation.isPlaying) 
		{
			yield return null;
		}
		// Objects that had no Animation of their own have no default clip to resume.
		if (defaultAnimClipName != CLIP_NONE) 
		{
			assignedAnimation.Play ();
		}
	}
}
