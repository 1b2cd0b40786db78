/*
 * Debug overlay showing the build number, FPS, a memory estimate and the total load time. Memory
 * is recomputed at Start and whenever ON_REFRESH_MEMORY is posted, and FPS is recomputed in Update
 * over short windows. The load time is written once, seven seconds after Start, unless the debug
 * labels were hidden.
 */
using System;
using UnityEngine;
using System.Collections;

public class DebugScreen : View 
{
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================

	[SerializeField] private UILabel buildNumberLabel;
	[SerializeField] private UILabel fpsLabel;
	[SerializeField] private UILabel memoryLabel;
	[SerializeField] private UILabel loadTimeLabel;		
	
	//=========================================================================
	//
	// PRIVATE MEMBERS
	//
	//=========================================================================
	
	private int frameCount; 
	private float currentDelta;
	private float fps;
	/// <summary>
	/// Windows per second: at 4, each FPS sample covers just over 0.25 seconds.
	/// </summary>
	private float updateRate = 4f;
	private const int BYTES_IN_MB = 1048576;
	private const bool DEBUG_ENABLED = true;
	
	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	private void Start()
	{
		EventBroadcaster.Instance.AddObserver(EventNames.ON_REFRESH_MEMORY, GetMemory);
		
		//Get Memory usage
		GetMemory();
		
		//Build number must be updated anytime.
		if(buildNumberLabel != null)
		{
			buildNumberLabel.text = DevelopmentFlags.GetVersionNumber();
		}
		
		// Outside debug mode the FPS and load time labels are hidden. The coroutine starts in
		// debug mode, or when fpsLabel is null.
		if(!DevelopmentFlags.DEBUG_MODE && fpsLabel != null)
		{
			fpsLabel.gameObject.SetActive(false);
			loadTimeLabel.gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine(UpdateLoadTime());
		}
	}
	
	private void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_REFRESH_MEMORY);
	}

	private IEnumerator UpdateLoadTime()
	{
		yield return new WaitForSeconds(7f);
		
		if(loadTimeLabel != null)
		{
			loadTimeLabel.text = "Total Load Time: " + string.Format("{0:0.000}", LoadProfile.Instance.GetTotalLoadTime());
		}
	}
	
	private void GetMemory()
	{
		if(memoryLabel == null)
		{
			return;
		}
		
		int bytes = 0;
		// Sums the runtime size of every loaded Texture, AudioClip and Mesh, including ones not in
		// the scene; other asset types are not counted.
		UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
		UnityEngine.Object[] audioClips = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
		UnityEngine.Object[] meshes = Resources.FindObjectsOfTypeAll(typeof(Mesh));
		
		for (int i = 0; i < textures.Length; i++)
		{
			bytes += Profiler.GetRuntimeMemorySize(textures[i]);
		}
		
		for (int i = 0; i < audioClips.Length; i++)
		{
			bytes += Profiler.GetRuntimeMemorySize(audioClips[i]);		
		}
		
		for (int i = 0; i < meshes.Length; i++)
		{
			bytes += Profiler.GetRuntimeMemorySize(meshes[i]);
		}
		
        // Integer division drops the remainder, so 3,500,000 bytes shows as 3 MB.
        int mbs = bytes/BYTES_IN_MB;
		memoryLabel.text = mbs.ToString() + " MB";		
	}
		
	private void Update()
	{
		frameCount ++;
		currentDelta += Time.deltaTime;
		
		if(currentDelta > 1f/updateRate)
		{
			// Example: 16 frames over 0.26 s gives about 61.54 FPS. Subtracting the 0.25 s window
			// leaves 0.01 s carried into the next sample instead of resetting to zero.
			fps = (float)frameCount / currentDelta;
			fpsLabel.text = string.Format("FPS: {0:00.00}", fps);
			frameCount = 0;
			currentDelta -= 1f/updateRate;
		}
	}	
}
