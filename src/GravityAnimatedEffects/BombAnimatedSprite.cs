using UnityEngine;
using GravityAnimatedEffects;

namespace GravityAnimatedEffects
{
	/**
	 * SPECIAL SCRIPT: Animates sub animations in an object
	 */
	public class BombAnimatedSprite : AnimatedSprite 
	{
		[SerializeField]
		AnimatedSprite[] childAnimations;

		[SerializeField]
		bool useColors;
		[SerializeField] 
		Color[] colors;
		int colorIdx = 0;

		// Use this for initialization
		new public void Start () 
		{
			base.Start();

			colorIdx = 0;
			if(useColors)
			{
				// Turns colour cycling off when the array is empty so ResetFrame never indexes it.
				useColors = (colors.Length > 0);
			}
		}
		
		public override void ResetFrame()
		{
			base.ResetFrame();

			if(useColors)
			{
				// Index advances before use, so the first loop shows colors[1] and colors[0] only
				// after wrapping; with a single colour it stays on colors[0].
				++colorIdx;
				if(colorIdx >= colors.Length)
					colorIdx = 0;

				if(spriteRenderer != null && colors != null && colors.Length > 0)
					spriteRenderer.color = colors[colorIdx];
			}
		}

		/// <summary>
		/// Plays this and its child animations; Start, OnEnable and calls through an AnimatedSprite
		/// reference reach it too.
		/// </summary>
		public override void Play () 
		{
			base.Play();

			if(childAnimations != null)
			{
				for(int i = 0; i < childAnimations.Length;++i)
				{
					childAnimations[i].Play();
				}
			}
		}
		
	}
}
