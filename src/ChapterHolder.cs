/*
 * Shows one chapter's parts, its background and an array of asset objects. Setup is called by
 * ChapterHandler after instantiation and, unless preloading, starts a sequence that activates both
 * and then reports success through the callback.
 */
using UnityEngine;
using System.Collections;

public class ChapterHolder : MonoBehaviour 
{
	public GameObject backgroundHolder = null;
	public GameObject[] assetsHolder = null;
	private float fastInterval = 0;
	private float slowInterval = 0.25f;
	private int assetCounter = 0;
	
	private void Awake()
	{
	}
	
	void Start () 
	{
	}
	
	public void ResetAll()
	{
		backgroundHolder.SetActive(false);
	}

	public void Setup(bool fastLoad, System.Action<bool> loadCalback, bool preLoad = false)
	{
		// Fast loads wait 0 seconds before the callback, slow loads 0.25 seconds.
		float interval = (fastLoad == true) ? fastInterval : slowInterval;

		if (!preLoad)
		{
			StartCoroutine(ShowSequence(interval, loadCalback));
		}
	}

	private IEnumerator ShowSequence(float interval, System.Action<bool> loadCalback)
	{
		ShowBackground(true);
		ShowAssets(true);

		yield return new WaitForSeconds(interval);

		if (loadCalback != null)
		{
			loadCalback(true);
		}
	}
	
	public void ShowBackground(bool isShow)
	{
		backgroundHolder.SetActive(isShow);
	}
	
	public void ShowAssets(bool isShow)
	{
		foreach(GameObject asset in assetsHolder)
		{
			asset.SetActive(isShow);
		}
	}
}
