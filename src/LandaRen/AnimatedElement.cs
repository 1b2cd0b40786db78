/*
 * Plays this object's Animation component, first switching to the named clip when a non-empty name
 * is given, and hides by deactivating the object.
 */
using UnityEngine;

namespace LandaRen {
	public class AnimatedElement : MonoBehaviour {
		public void StartAnimation(string clipName = "") {
			Animation animation = GetComponent<Animation>();
			if (clipName.Length > 0) {
				animation.clip = animation.GetClip(clipName);
			}
			animation.Play();
		}
		
		public void Hide() {
			gameObject.SetActive(false);
		}
	}
}
