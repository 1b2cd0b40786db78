/*
 * Handles animation events for tutorial content, relaying them to the controller and to
 * TutorialHandler.
 */
using UnityEngine;
using System.Collections;

namespace LandaRen {

	public class ContentElement : AnimatedElement {
		[SerializeField] private TutorialController controller;
		[SerializeField] private float delayToEnd = 1.0f;
		private bool endTriggered;
		private bool endActivated;
		private float timer;
		
		void Update() {
			// The end path counts down here and then calls EndTutorial. A delayToEnd of zero or
			// less never reaches that call, because the countdown runs only while the timer is
			// positive.
			if (endTriggered && timer > 0.0f) {
				timer -= Time.deltaTime;
				if (timer <= 0.0f && endActivated) {
					TutorialHandler.Instance.EndTutorial();
				}
			}
		}
		
		
		public void NotifyControllerAnimEnded() {
			if (controller != null) {
				controller.AnimationEnded();
			}
		}
		
		public void TutorialAnimationEnded() {
			// endTriggered makes the two end paths one-shot; whichever is called first wins, and
			// later calls to either are ignored.
			if (!endTriggered) {
				endTriggered = true;
				endActivated = true;
				timer = delayToEnd;
			}
		}
		
		public void TutorialAnimationAllowEnd() {
			if (!endTriggered) {
				endTriggered = true;
				StartCoroutine(AllowEndAfterDelay(delayToEnd));
			}
		}
		
		/// <summary>
		/// Unlike TutorialAnimationEnded, this path waits with a coroutine and only allows the end
		/// rather than forcing it.
		/// </summary>
		private IEnumerator AllowEndAfterDelay(float delay) {
			yield return new WaitForSeconds(delay);
			TutorialHandler.Instance.AllowEnd();
		}
		
		public void PanelMascotEntered() {
			TutorialHandler.Instance.Panel.OnMascotEnter();
		}
	}
}
