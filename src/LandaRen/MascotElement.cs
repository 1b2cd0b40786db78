/*
 * Plays the mascot's idle and exit clips by name on a serialized Animation and reports the end of
 * its entrance to the parent object by message.
 */
using UnityEngine;

namespace LandaRen
{
    public class MascotElement : AnimatedElement
    {
        // Reference to animation to manage Meat and Fruit Tiki
        [SerializeField] private Animation mascotAnimation;
        [SerializeField] private string entranceClip; // Should be called the entrance
        [SerializeField] private string idleClip;
        [SerializeField] private string exitClip;

        public void OnAnimationEnded()
        {
            // The message goes to the parent's GameObject, not up the whole hierarchy.
            transform.parent.gameObject.SendMessage("MascotEntranceFinished");
        }

        public void PlayIdle()
        {
            // Nothing plays when no Animation is assigned.
            if(mascotAnimation != null)
            {
                mascotAnimation.Play(idleClip);
            }
        }

        public void PlayExit()
        {
            if (mascotAnimation != null)
            {
                mascotAnimation.Play(exitClip);
            }
        }
    }
}
