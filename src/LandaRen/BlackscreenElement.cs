/*
 * Fades an overlay sprite between minAlpha and maxAlpha over showTime seconds, and stops while
 * paused. Show and Hide reset the timer; Update lerps the alpha and, when the fade completes,
 * sends BlackScreenShown or BlackScreenHidden to the parent. The sprite comes from a prefab loaded
 * from Resources and made a child, and SetAlpha and SetPosition act on its SpriteRenderer.
 */
using UnityEngine;

namespace LandaRen {
	public class BlackscreenElement : PausableObject {
		private const string TUTORIAL_DIRECTORY = "Prefabs/Tutorials/";

		[SerializeField] private float minAlpha;
		[SerializeField] private float maxAlpha;
		[SerializeField] private float showTime;
		private enum BlackScreenState {INACTIVE, SHOWING, ACTIVE, HIDING}
		private BlackScreenState state;
		private float timer;
		private SpriteRenderer spRenderer;
		
		void Start() {
			state = BlackScreenState.INACTIVE;
			timer = 0.0f;
		}
		
		void Update() {
			if (IsPaused) {
				return;
			}
			
			if (state == BlackScreenState.SHOWING) {
				timer += Time.deltaTime;
				// With showTime 0.5, minAlpha 0 and maxAlpha 0.8, a timer of 0.25s gives a ratio
				// of 0.5 and an alpha of 0.4.
				float ratio = Mathf.Clamp(timer / showTime, 0.0f, 1.0f);
				float newAlpha = Mathf.Lerp(minAlpha, maxAlpha, ratio);
				SetAlpha(newAlpha);
				if (ratio >= 1.0f) {
					state = BlackScreenState.ACTIVE;
					// This needs a parent transform, which receives the message.
					transform.parent.SendMessage("BlackScreenShown");
				}
			}
			else if (state == BlackScreenState.HIDING) {
				timer += Time.deltaTime;
				float ratio = Mathf.Clamp(timer / showTime, 0.0f, 1.0f);
				// Hiding always starts from maxAlpha, even if Show had not finished.
				float newAlpha = Mathf.Lerp(maxAlpha, minAlpha, ratio);
				SetAlpha(newAlpha);
				if (ratio >= 1.0f) {
					state = BlackScreenState.INACTIVE;
					transform.parent.SendMessage("BlackScreenHidden");
				}
			}
		}
		
		public void SetupSpriteRenderer(int level) {
			// It tries a level-specific prefab first; level 3 loads "black3", and if that is
			// missing it falls back to "black".
			Object refBlack = Resources.Load(TUTORIAL_DIRECTORY + "black" + level);
			if (refBlack == null) {
				refBlack = Resources.Load(TUTORIAL_DIRECTORY + "black");
			}
			if (refBlack != null) {
				GameObject go = Instantiate (refBlack) as GameObject;
				if (go != null) {
					go.transform.parent = transform;
					// The renderer may sit on the prefab root or on one of its children.
					spRenderer = go.GetComponent<SpriteRenderer>();
					if (spRenderer == null) {
						spRenderer = go.GetComponentInChildren<SpriteRenderer>();
					}
					go.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// The old renderer's object is destroyed only once the new prefab is instantiated, and the
		/// new sprite is set straight to maxAlpha with no fade.
		/// </summary>
		public void SwitchSpriteRenderer(string newBlackScreen) {
			Object refBlack = Resources.Load(TUTORIAL_DIRECTORY + newBlackScreen);
			if (refBlack != null) {
				GameObject go = Instantiate (refBlack) as GameObject;
				if (go != null) {
					if (spRenderer != null) {
						spRenderer.gameObject.SetActive(false);
						Destroy(spRenderer.gameObject);
						spRenderer = null;
					}
					go.transform.parent = transform;
					spRenderer = go.GetComponent<SpriteRenderer>();
					if (spRenderer == null) {
						spRenderer = go.GetComponentInChildren<SpriteRenderer>();
					}
					go.SetActive(true);
					SetAlpha(maxAlpha);
				}
			}
		}
		
		public void Show() {
			gameObject.SetActive(true);
			timer = 0.0f;
			state = BlackScreenState.SHOWING;
		}
		
		/// <summary>
		/// The object stays active after the fade-out, left at minAlpha.
		/// </summary>
		public void Hide() {
			timer = 0.0f;
			state = BlackScreenState.HIDING;
		}
		
		public void SetAlpha(float alpha) {
			if (spRenderer != null) {
				Color color = spRenderer.color;
				color.a = alpha;
				spRenderer.color = color;
			}
		}
		
		private bool activeState = true;
		public override void Pause () {
			// Recording whether the object was active lets UnPause restore that state instead of
			// always reactivating it.
			activeState = gameObject.activeSelf;
			base.Pause ();
			gameObject.SetActive(false);
		}
		public override void UnPause () {
			gameObject.SetActive(activeState);
			base.UnPause ();
		}
		
		public void SetPosition(Vector3 position) {
			if (spRenderer != null) {
				// This moves the renderer's parent. That is this element itself when the renderer
				// sits on the prefab root, and the prefab root when the renderer sits on a direct
				// child.
				spRenderer.transform.parent.transform.position = position;
			}
		}
	}
}
