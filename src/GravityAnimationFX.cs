/*
 * Wraps a legacy Animation on the same object. Show plays it, and ShowWithDelay keeps the object
 * active with its renderer hidden until a coroutine waits out the delay. AnimationFinished
 * forwards completion to the delegate and then to the Action. SwitchSprite swaps to an indexed
 * sprite and plays a matching combo sound for indexes 0 to 2.
 */
using UnityEngine;
using System.Collections;

public class GravityAnimationFX : MonoBehaviour {
	[SerializeField] private Animation anim = null;
	[SerializeField] private Sprite[] sprites;

	public delegate void AnimationEnded();
	public AnimationEnded onAnimationEnded;
   
	public System.Action finishedEventAction = null;
	
	void Awake(){
		if(anim == null)
		{
			anim = GetComponent<Animation>();
		}
	}
	
	public void AnimationFinished(){
		if(onAnimationEnded != null)
		{
			onAnimationEnded();
		}
		
		// call extra garbage
		if(finishedEventAction != null)
		{
			finishedEventAction();
		}
	}
	
	public void ShowWithDelay(float delayTime)
	{
		gameObject.SetActive(true);
		if(gameObject.renderer != null)
		{
			gameObject.renderer.enabled = false;
		}
		// The coroutine runs on this component, so it stops if the object is deactivated before
		// the delay ends.
		StartCoroutine(DelayedShow(delayTime));
	}
	
	public IEnumerator DelayedShow(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		Show();
	}
	
	public void Show()
	{
		if(gameObject.renderer != null)
		{
			gameObject.renderer.enabled = true;
		}
		if(anim == null)
		{
			anim = GetComponent<Animation>();
		}
			
		if(anim != null)
		{
			anim.Play();
		}
	}
	
	public void SwitchSprite(int spriteIdx){
		// An index past the end of the array returns before any sprite or sound change.
		if(sprites == null || spriteIdx >= sprites.Length)
			return;
		
		SpriteRenderer spriteRendr = GetComponent<SpriteRenderer>();
		
		if(spriteRendr != null){
			spriteRendr.sprite = sprites[spriteIdx];
		}
		
		switch(spriteIdx){
		case 0:
			SoundManager.Instance.PlaySFX("combo01", 0f, 1f);
			break;
		case 1:
			SoundManager.Instance.PlaySFX("combo02", 0f, 1f);
			break;
		case 2:
			SoundManager.Instance.PlaySFX("combo03", 0f, 1f);
			break;
		}
	}
	
}
