/*
 * Base timing for one-shot effects: once a subclass's StartExplosion sets playing, as StartSetup
 * does, Update counts up to duration, calls EndExplosion once and can then deactivate and destroy
 * the object. Awake can start an effect at the object's own position. While nothing is playing,
 * the S key replays an effect at the world origin with four diagonal targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombExplosionFx : MonoBehaviour
{
	[SerializeField]
	protected float duration = 1.0f;
	
	[SerializeField]
	protected bool playOnAwake = true;
	
	[SerializeField]
	protected bool destroyOnFinish = true;
	
	protected float timer = 0.0f;
	protected bool playing = false;
	
	
	// "constructor"
	void Awake ()
	{
		// start the animation
		if (playOnAwake) {
			StartExplosion(transform.position);
		}
	}
	
	
	
	// Update is called once per frame
	public void Update ()
	{
		if (playing) {
			// calc timer
			timer += Time.deltaTime;
			// The effect stops on the first frame the timer reaches duration; with duration 1.0
			// and 0.4-second frames, the third frame (1.2) ends it.
			playing = timer < duration;
			if (!playing) {
				EndExplosion();
				if (destroyOnFinish)
				{
					// destroy object
					gameObject.SetActive(false);
					// Deactivating first hides the object this frame, because Destroy only takes
					// effect after the current update.
					Destroy(gameObject);
				}
			}
		} else if (Input.GetKeyDown(KeyCode.S)) {
			StartExplosion(Vector3.zero);
			List<Vector3> targets = new List<Vector3>();
			targets.Add(new Vector3(3, 3, 0));
			targets.Add(new Vector3(3, -3, 0));
			targets.Add(new Vector3(-3, 3, 0));
			targets.Add(new Vector3(-3, -3, 0));
			SetTargets(targets);
		}
	}
	
	public virtual void SetTargets(List<Vector3> targetPositions)
	{
		
	}
	
	
	public virtual void StartExplosion(Vector3 position)
	{
		
	}
	
	public virtual void EndExplosion()
	{
		
	}
	
	public void StartSetup()
	{
		timer = 0.0f;
		playing = true;
	}
}
