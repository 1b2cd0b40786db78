/*
 * Fades a sprite's alpha from startAlpha to endAlpha over duration seconds, after an optional
 * startDelay, using GravityFXUtils.DeccelerateTween, and copies the resulting colour to every
 * renderer in spriteGroup. StartFading arms the fade, Update advances it each frame, and onStopped
 * is called once when timer reaches duration.
 */
using UnityEngine;


public class GravityTweenFader : MonoBehaviour {
	
	[Range(0f, 1f)][SerializeField]
	protected float startAlpha;
	
	[Range(0f, 1f)][SerializeField]
	protected float endAlpha;
	
	[SerializeField]
	protected SpriteRenderer tweenSprite;
	
	[SerializeField]
	protected SpriteRenderer[] spriteGroup;
	
	[SerializeField]
	protected float duration;
	
	[SerializeField]
	protected float startDelay;
	
	private float timer;
	private bool fading;
	private float startDelayTimer;
	
	public delegate void StoppedFading();
	public StoppedFading onStopped;
	
	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
		if(fading) {
			// Frames spent in the delay do not advance timer; fading begins on the first frame
			// after startDelayTimer drops to 0 or below.
			if(UpdateDelay())
				return;
			
			timer += Time.deltaTime;
			
			float a = GravityFXUtils.DeccelerateTween(startAlpha, endAlpha, timer, duration);
			
			Color clr = tweenSprite.color;
			clr.a = a;
			tweenSprite.color = clr;
			
			if(spriteGroup != null) {
				for(int i=0; i<spriteGroup.Length; i++) {
					// The group receives tweenSprite's whole colour, so its red, green and blue
					// are replaced, not just its alpha.
					spriteGroup[i].color = clr;
				}
			}
			
			fading = timer < duration;
			
			if(!fading && onStopped != null) {
				onStopped();
			}
		}
	}
	
	public void StartFading() {
		StartFading(duration);
	}
	
	public void StartFading(float newDuration) {
		if(tweenSprite == null) 
			return;
		
		duration = newDuration;
		timer = 0f;
		fading = true;
		startDelayTimer = startDelay;
	}
	
	public void StartFading(float startAlpha, float endAlpha, float newDuration) {
		if(tweenSprite == null) 
			return;
		
		duration = newDuration;
		timer = 0f;
		fading = true;
		startDelayTimer = startDelay;

		this.startAlpha = startAlpha;
		this.endAlpha = endAlpha;
	}
	
	public void SetStartDelay(float newDelay) {
		startDelay = newDelay;
	}
	
	/// <summary>
	/// Stops fading and sets each sprite's alpha back to startAlpha while keeping its colour; Unity
	/// also calls a method with this name when the component is reset in the editor.
	/// </summary>
	public void Reset() {
		fading = false;
		timer = 0f;
		
		if(tweenSprite != null) {
			Color clr = tweenSprite.color;
			clr.a = startAlpha;
			tweenSprite.color = clr;
		}
		
		if(spriteGroup != null) {
			for(int i=0; i<spriteGroup.Length; i++) {
				Color clr = spriteGroup[i].color;
				clr.a = startAlpha;
				spriteGroup[i].color = clr;
			}
		}
	}
	
	bool UpdateDelay() {
		if(startDelayTimer > 0f) {
			startDelayTimer -= Time.deltaTime;
			return true;
		}
		
		return false;
	}
	
	public void SetFadeAlphas(float start, float end) {
		startAlpha = start;
		endAlpha = end;
	}
}
