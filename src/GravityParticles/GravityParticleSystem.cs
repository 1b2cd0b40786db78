/*
 * Spawns GravityParticle objects from a set of emission transforms, either in one burst or at a
 * steady rate. SetupAt resets the state, records the given transform's matrix and emits straight
 * away. Update then keeps adding particles until the count limit is reached and stops after
 * lifeTime. AddElement builds each particle under the blocker handler's object from
 * GamePlayManager and gives it a random sprite, a random position in the emission rectangle, and a
 * random rotation, scale and speed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityParticles {
	public class GravityParticleSystem : MonoBehaviour {
		private const int EFFECTS_LAYER = 14;
		
		//Emission
		[SerializeField] int emissionRate;
		[SerializeField] float speedX;
		[SerializeField] float speedY;
		[SerializeField] float lifeTime;
		[SerializeField] float gravity;
		[SerializeField] bool fadeout;
		[SerializeField] int maxElements;
		[SerializeField] float emissionWidth;
		[SerializeField] float emissionHeight;
		[SerializeField] Sprite[] sprites;

	    [SerializeField] bool randomizeRotation = true;

	    [SerializeField] bool rescaleParticles;
		[SerializeField] float[] rescaleValues;

		int elementCounter;
		bool playing;
		float timer;
		float timer2;

		float emissionTimer;
		List<Matrix4x4> emissionMatrices;
		
		void Awake() {
			// By default let's set to a listing with no extra emissions
			emissionMatrices = new List<Matrix4x4>();
			// Identity is the only emission matrix until SetupAt runs; Setup clears the list, so
			// from then on only the matrix that SetupAt adds is used.
			emissionMatrices.Add(Matrix4x4.identity);
		}
		
		void Setup() {
			elementCounter = 0;
			playing = true;
			timer = 0;
			timer2 = 0;
			// This is the number of seconds between rate-based emissions: a rate of 20 gives 0.05.
			emissionTimer = 1/(float)emissionRate;
			emissionMatrices.Clear();
		}
		
		void Emit() {
			if (emissionRate <= 0) {
				// A rate of zero or less means one burst of maxElements steps instead of a steady
				// stream.
				AddElement(maxElements);
			}else {
				AddElement(1);
			}
		}
		
		// Public
		// Sets the gravity particle system to play at a specific location
		public void SetupAt(Transform baseXform) {
			Matrix4x4 matrix = baseXform.localToWorldMatrix;
			
			Setup();
			
			emissionMatrices.Add(matrix);
			
			Emit();
		}
		
		// Update is called once per frame
		void Update () {
			if (!playing) {
				return;
			}
			
			// Increase global counter
			timer += Time.deltaTime;
			
			if (emissionRate > 0 && elementCounter < maxElements) {
				timer2 += Time.deltaTime;
				// timer2 is set to zero rather than reduced by the interval, so the rate adds at
				// most one step per frame.
				if (timer2 > emissionTimer) {
					timer2 = 0;
					AddElement(1);
				}
			}
			
			// lifeTime ends emission here and is also passed to each particle as its own lifetime.
			if (timer >= lifeTime) {
				playing = false;
			}
		}
		
		// Particle handling
		void AddElement(int count = 10) {
			GameObject parentObject = GamePlayManager.Instance.GetBlockerHandler().gameObject;
			
			for(int i = 0; i < count; i++) {
				// Each step makes one particle for every emission matrix, but elementCounter
				// counts steps, not particles.
				for (int j = 0; j < emissionMatrices.Count; j++) {
					GameObject go = new GameObject();
					go.transform.parent = parentObject.transform;
					go.name = this.name + "_" + i;
					
					if (rescaleParticles) {
						RescaleParticle(go.transform);
					}

					go.layer = EFFECTS_LAYER;

					// random rotation
					if(randomizeRotation) {
						go.transform.eulerAngles = new Vector3(0, 0, GetRandomRotation());
					}
					
					go.AddComponent<SpriteRenderer>();
					GravityParticle particle = go.AddComponent<GravityParticle>();
					
					Sprite sprite = GetRandomSprite();
					Vector3 pos = GetRandomPosition(j);
					Vector3 speed = GetSpeedForPosition(pos);
					particle.Setup(sprite, pos, speed, lifeTime, gravity);
					particle.SetFade(fadeout);
				}
				
				elementCounter++;
				// The break needs the counter to be above maxElements, while Update stops emitting
				// once the counter equals maxElements.
				if (elementCounter > maxElements) {
					break;
				}
			}
		}

		void RescaleParticle(Transform particle) {
			if (rescaleValues == null || rescaleValues.Length <= 0) {
				return;
			}
			
			int rand = Random.Range(0, rescaleValues.Length);
			particle.localScale = new Vector3(rescaleValues[rand], rescaleValues[rand], 1f);
		}
		
		Vector3 GetRandomPosition(int p = -1) {
			// With no valid index the point goes through this object's world-to-local matrix; an
			// emission matrix instead maps it from that transform's local space into world space,
			// where Setup places the particle.
			Matrix4x4 matrix = transform.worldToLocalMatrix;
			if (p >= 0 && p < emissionMatrices.Count) {
				matrix = emissionMatrices[p];
			}
			
			// This picks a uniform point in an emissionWidth by emissionHeight rectangle centred
			// on the origin.
			float x = UnityEngine.Random.Range(-emissionWidth/2, emissionWidth/2);
			float y = UnityEngine.Random.Range(-emissionHeight/2, emissionHeight/2);
			
			Vector3 transformedPosition = matrix.MultiplyPoint(new Vector3(x, y, 0));
			return transformedPosition;
		}

	    float GetRandomRotation() {
	        int min = 0;
	        int max = 180;
	        // The integer Range excludes max, so r is 0..179; even values are negated, so 4
	        // becomes -4 and 7 stays 7, giving a spread of -178..179 degrees.
	        int r = UnityEngine.Random.Range(min, max);
	        if(r % 2 == 0) {
	            r *= -1;
	        }

	        return r;
	    }
		
		Vector3 GetSpeedForPosition(Vector3 position) {
			Vector3 center = this.transform.position;
			Vector3 s = new Vector3(speedX, speedY, 0);
			// Horizontal speed is 20–100% of speedX and is negated when a draw from 0..8 is even,
			// which is five of the nine outcomes; vertical speed is 60–100% of speedY.
			s.x = Random.Range(0.2f * speedX, speedX);
			int rand = Random.Range(0, 9);
			if (rand % 2 == 0) {
				s.x *= -1f;
			}
			
			s.y = Random.Range(0.6f * speedY, speedY);
			
			return s;
		}
		
		Sprite GetRandomSprite() {
			if (sprites != null) {
				int rand = UnityEngine.Random.Range(0, sprites.Length);
				// A null array gives a null sprite.
				return sprites[rand];
			}
			
			return null;
		}
	}
}
