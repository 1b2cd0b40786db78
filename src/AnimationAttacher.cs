/*
 * Ensures a GameObject has an Animation component, reusing an existing one, and registers a clip
 * only when none exists under its name.
 */
using UnityEngine;

public class AnimationAttacher
{
	public static Animation AttachAnimation(GameObject gameObject)
	{
		Animation assignedAnimation = null;
		
		// adding animation to object if needed
		if (gameObject.GetComponent<Animation>() == null)
		{
			assignedAnimation = gameObject.AddComponent<Animation>();
		}
		else
		{
			assignedAnimation = gameObject.GetComponent<Animation>();
		}
		
		return assignedAnimation;
	}
	
	public static void AttachClipIfNeeded(Animation assignedAnimation, AnimationClip clip, string clipName)
	{
		// adding clip if not already attached
		if (assignedAnimation.GetClip(clipName) == null)
		{
			// A different clip under an already used name is not added.
			assignedAnimation.AddClip(clip, clipName);
		}
	}
}
