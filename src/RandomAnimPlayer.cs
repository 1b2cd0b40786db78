/*
 * Replays an Animation without end. It plays the clip, waits until the clip stops, pauses for a
 * random whole number of seconds, then starts over.
 */
using UnityEngine;
using System.Collections;

public class RandomAnimPlayer : MonoBehaviour {

	[SerializeField] private Animation animationClip;
	[SerializeField] private int minimumDelay;
	[SerializeField] private int maximumDelay;

	private int randomPauseDuration;

	void Start() {
		if(animationClip != null) {
			// The int overload excludes the maximum, so minimum 2 and maximum 5 gives 2, 3 or 4.
			// Equal values give the minimum.
			randomPauseDuration = UnityEngine.Random.Range(minimumDelay, maximumDelay);
			StartCoroutine(StartShineAnim());
		}
	}

	IEnumerator StartShineAnim() {
		
		animationClip.Play();
		while(animationClip.isPlaying) {
			yield return null;
		}
		
		yield return new WaitForSeconds(randomPauseDuration);

		randomPauseDuration = UnityEngine.Random.Range(minimumDelay, maximumDelay);
		// Stopping every coroutine before starting the next cycle leaves only the new loop
		// running.
		StopAllCoroutines();
		StartCoroutine(StartShineAnim());

	}

}
