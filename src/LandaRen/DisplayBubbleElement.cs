/*
 * Tells the parent object that its animation has finished by sending it MascotEntranceFinished.
 */
using UnityEngine;

namespace LandaRen {
	public class DisplayBubbleElement : AnimatedElement {
		public void AnimationEnded() {
			transform.parent.gameObject.SendMessage("MascotEntranceFinished");
		}
	}
}
