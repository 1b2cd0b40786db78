/*
 * Takes a still snapshot of the scene's cameras and gives it to a subclass's effect. When the
 * component is enabled, or when the application regains focus after ClearTexture, a coroutine
 * waits for the end of the frame and renders the chosen cameras into one offscreen texture. It
 * then passes that texture to ApplyEffect and destroys it. Subclasses decide when capture is
 * ready, what the effect does, and how the old result is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public abstract class BaseStaticCameraEffects : MonoBehaviour
{
	public float maxDepth = float.MaxValue;


	protected abstract bool ReadyToCapture ();
	
	protected abstract void ApplyEffect(Texture source);
	
	protected abstract void ClearTexture();

	
	protected virtual void OnEnable() {
		if(ReadyToCapture()) {
			StartCoroutine(RenderImage());
		}
	}


	void OnApplicationFocus (bool isFocused)
	{
		if(enabled && isFocused && ReadyToCapture()) {
			ClearTexture();
			StartCoroutine(RenderImage());
		}
	}



	private IEnumerator RenderImage() {
		// Waiting until the end of the frame makes the capture run after the current frame has
		// finished rendering.
		yield return new WaitForEndOfFrame();

		RenderTexture textureRender = new RenderTexture(Screen.width, Screen.height, 24);
		RenderTexture.active = textureRender;


		List<Camera> cameraList;

		// On the world map every camera tagged WorldMapCamera is captured. In other scenes only
		// Camera.main is captured.
		if(Application.loadedLevelName == "LevelWorldMap")
		{
			cameraList = new List<Camera>();

			GameObject[] cameraObjs = GameObject.FindGameObjectsWithTag("WorldMapCamera");

			foreach(GameObject camera in cameraObjs)
			{
				cameraList.Add(camera.GetComponent<Camera>());
			}
		}
		else
		{
			cameraList = new List<Camera>{Camera.main};
		}

		// Lower depths render first, so later cameras draw over them. The int cast truncates
		// differences, so depths 0.5 and 0 compare as equal.
		cameraList.Sort(delegate(Camera x, Camera y) {
			return (int)(x.depth - y.depth);
		});


		foreach(Camera cam in cameraList)
		{
			// Disabled cameras are skipped, and so is any camera deeper than maxDepth. For
			// example, with maxDepth 5 a camera at depth 10 is left out.
			if(cam.enabled && cam.depth <= maxDepth)
			{
				cam.targetTexture = textureRender;
				cam.Render();
				cam.targetTexture = null;
			}
		}

		RenderTexture.active = null;

		ApplyEffect(textureRender);

		// ApplyEffect has to copy whatever it keeps before it returns, because the snapshot is
		// destroyed here.
		DestroyImmediate(textureRender);
		textureRender = null;
	}




	/// <summary>
	/// Reads the whole render texture into a Texture2D through ReadPixels. RGB24 drops alpha and no
	/// mipmaps are built.
	/// </summary>
	protected Texture RenderTextureToTexture2D(RenderTexture renderTexture) {
		RenderTexture.active = renderTexture;

		Texture2D tex = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect (0, 0, renderTexture.width, renderTexture.height), 0, 0);
		tex.Apply (); 
		RenderTexture.active = null;
		return tex;
	}


}
