using UnityEngine;

/// <summary>
/// Checks on legacy Animation clips, in place of animation events.
/// </summary>
public static class LegacyAnimationUtil
{
	/// <summary>
	/// True once the clip has played to the given time, or is no longer playing.
	/// </summary>
	public static bool IsAnimationEnd(Animation animation, string clipName, float time)
	{
		if (animation == null) {
			return true;
		}
		AnimationState state = animation[clipName];
		return state == null || !animation.IsPlaying(clipName) || state.time >= time;
	}
}
