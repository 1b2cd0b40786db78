/*
 * Waits a tenth of a second after Awake, then makes the referenced UIScaling run its setup.
 */
using UnityEngine;
using System.Collections;

public class GameUIDelayScale : MonoBehaviour {

	[SerializeField] UIScaling uiScaling;

	private void Awake()
	{
		StartCoroutine(DelayScale());
	}

	IEnumerator DelayScale()
	{
		yield return new WaitForSeconds(0.1f);
		uiScaling.ForceSetup();
	}
}
