/*
 * Steps through a sprite array at a fixed frame rate on the first SpriteRenderer in its children.
 * An optional start delay keeps the renderer hidden until it passes. Past the last frame it either
 * loops, or stops and then destroys itself or sends a message with itself to its first parent.
 * Pause and UnPause remember whether it was playing, and with playOnAwake it restarts in Start and
 * on every OnEnable.
 */
using UnityEngine;

namespace GravityAnimatedEffects
{
	public class AnimatedSprite : PausableObject 
	{
		[SerializeField]
		float fps = 30;
		[SerializeField]
		bool looping = true;
		[SerializeField]
		bool playOnAwake = true;
		[SerializeField]
		bool destroyOnEnd = false;
		
		[SerializeField]
		protected Sprite[] sprites;
		[SerializeField]
		private float delayStart = 0;
		private float delayTimer = 0;

		[SerializeField]
		bool returnToParent = false;
		[SerializeField]
		string returnToParentMessage = "";
		GameObject firstParent = null;

		protected float frametime = 0.05f;
		
		protected bool prevPausePlaying = false;
		protected bool playing;
		protected float timer;
		protected int frame;
		
		protected SpriteRenderer spriteRenderer;

		public void Start () 
		{
			playing = false;
			timer = 0;
			frame = 0;
			// frametime is recomputed here and in Play, so a changed fps takes effect on the next
			// Play.
			frametime = 1/fps;
			
			spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();

			if(returnToParent)
			{
				firstParent = transform.parent.gameObject;
				returnToParent = (firstParent != null);
			}

			if (playOnAwake)
			{
				ResetFrame();
				Play();
			}
		}

		public void OnEnable()
		{
			if (playOnAwake)
			{
				ResetFrame ();
				Play ();
			}
		}

		// Update is called once per frame
		public void Update () 
		{
			if(playing)
			{
				// The delay runs once per Play, because Play clears delayTimer; frames do not
				// advance until it has passed.
				if(delayStart > 0 && delayTimer < delayStart)
				{
					delayTimer += Time.deltaTime;

					if(delayTimer >= delayStart)
					{
						if(spriteRenderer != null)
						{
							spriteRenderer.enabled = true;
							spriteRenderer.gameObject.SetActive(true);
						}
					}

					return;
				}

				timer += Time.deltaTime;
				// The timer is reset to 0 rather than reduced, so at most one frame advances per
				// Update and leftover time is dropped.
				if(timer >= frametime)
				{
					UpdateFrame();
					timer = 0;
				}
			}
		}
		
		void UpdateFrame()
		{
			++frame;
			if(frame >= sprites.Length)
			{
				if(looping)
				{
					ResetFrame();
				}
				else
				{
					End();
				}
				
			}
			else if(spriteRenderer != null)
				spriteRenderer.sprite = sprites[frame];				
		}

		public virtual void ResetFrame()
		{
			frame = 0;
		}
		
		void End()
		{
			playing = false;

			if(destroyOnEnd)
			{
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
			else if(returnToParent && firstParent != null)
			{
				firstParent.SendMessage(returnToParentMessage,this.gameObject);
			}
		}

		public virtual void Play () 
		{
			timer = 0;
			frametime = 1/fps;
			delayTimer = 0;

			if(delayStart > 0 && spriteRenderer != null)
			{
				if(spriteRenderer.gameObject == gameObject)
					spriteRenderer.enabled = false;
				else
					spriteRenderer.gameObject.SetActive(false);
			}
			
			// A Play while paused only marks it to start on UnPause.
			if(this.IsPaused)
			{
				prevPausePlaying = true;
			}
			else
			{
				playing = true;
			}
		}

		public void Stop () 
		{
			playing = false;
		}

		public override void Pause()
		{
			base.Pause();
			this.prevPausePlaying = this.playing;
			this.playing = false;
		}
		
		public override void UnPause()
		{
			base.UnPause();
			this.playing = this.prevPausePlaying;
		}
	}
}
