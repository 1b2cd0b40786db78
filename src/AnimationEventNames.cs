/*
 * Event name strings marking the start and end of the king wander animation.
 */
using UnityEngine;
public class AnimationEventNames
{
	public const string START_KING_WANDER_ANIM = "START_KING_WANDER_ANIM";
	public const string END_KING_WANDER_ANIM = "END_KING_WANDER_ANIM";
}
