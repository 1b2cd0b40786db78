/*
 * A single sprite particle that flies with a starting velocity, is pulled down by gravity, can
 * fade out, and destroys itself when its lifetime runs out; Setup must run first to give it a
 * sprite, a position and its motion.
 */
using UnityEngine;

namespace GravityParticles {
	public class GravityParticle : MonoBehaviour {
		private const string SORTING_LAYER = "ForegroundEffects";
		
		SpriteRenderer sprRenderer;
		Vector3 speed;
		float lifetime;
		float timer;
		bool destroyed;
		bool fadeout;
		float gravity = 1f;
		
		public void Setup(Sprite sprite, Vector3 start, Vector3 speed, float lifetime = 0.5f, float gravity = 1f) {
			sprRenderer = gameObject.GetComponent<SpriteRenderer>();
			if (sprRenderer != null) {
				sprRenderer.sprite = sprite;
				sprRenderer.sortingLayerName = SORTING_LAYER;
				sprRenderer.sortingOrder = 10;
			}
			
			gameObject.transform.position = start;
			this.speed = speed;
			this.lifetime = lifetime;
			this.gravity = gravity;
			timer = 0;
			
			destroyed = false;
		}
		
		public void SetFade(bool withFadeout) {
			fadeout = withFadeout;
		}
		
		void Update () {
			if (destroyed) {
				return;
			}
			
			// Update motion
			Vector3 curPos = gameObject.transform.position;
			curPos.x += speed.x*Time.deltaTime;
			curPos.y += speed.y*Time.deltaTime;
			// Depth is forced to 0 every frame, whatever the z of the start position.
			curPos.z = 0;
			gameObject.transform.position = curPos;
			
			// Apply gravity
			speed.y -= gravity*Time.deltaTime;
			
			// Handle timer
			timer += Time.deltaTime;
			
			// Apply fadeout
			if (fadeout && timer > lifetime/2) {
				// Fading covers the second half of the lifetime: a lifetime of 0.5 and a timer of
				// 0.375 give fadeTimer 0.125 and alpha 1 - 0.125/0.25 = 0.5.
				float fadeTimer = timer - lifetime/2;
				float alpha = 1 - (fadeTimer)/(lifetime/2);
				Color col = sprRenderer.color;
				col.a = alpha;
				sprRenderer.color = col;
			}
			
			// Self destruct
			if (timer > lifetime) {
				gameObject.SetActive(false);
				Destroy(gameObject);
				// The flag stops later frames from moving or destroying the object again before
				// Unity removes it at the end of the frame.
				destroyed = true;
			}
		}
	}
}
