/*
 * Replaces what lower-depth cameras would draw with a post-processed copy of their output.
 * OnEnable disables the other enabled, non-exempted cameras whose depth is below this camera's,
 * and OnDisable enables them again. In OnRenderImage those cameras are rendered by hand into a
 * screen-sized texture, passed through the subclass's ApplyEffect and blitted to the destination.
 * With onlyOnce set, the processed frame is computed once and kept in onlyOnceRender. It is then
 * reused every frame until focus is regained or the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent (typeof(Camera))]
public abstract class BaseCameraEffects : MonoBehaviour 
{
	public Camera[] exemptedCameras;

    /// <summary>
    /// Sized to the screen at enable time, so a resolution change takes effect only on the next
    /// OnEnable.
    /// </summary>
    private RenderTexture textureRender = null;
    /// <summary>
    /// Cached effect output used when onlyOnce is set; null means it is rebuilt on the next
    /// rendered frame.
    /// </summary>
    private RenderTexture onlyOnceRender = null;
	private List<Camera> cameraList = null;

    public bool onlyOnce = true;
    
	void OnEnable()
	{
        if(textureRender != null) {
            DestroyImmediate(textureRender);
        }
        
        textureRender = new RenderTexture(Screen.width, Screen.height, 0);

        cameraList = new List<Camera>(Camera.allCameras);

        List<Camera> exemptedCamerasList = new List<Camera>(exemptedCameras);

        for (int i = 0; i < cameraList.Count; i++)
		{
            // Keeps only enabled cameras, other than this one, that have a lower depth and are not
            // exempted. With this camera at depth 1, enabled cameras at depths -1 and 0 are kept
            // and one at depth 1 is dropped.
            if (cameraList[i].Equals(camera) || cameraList [i].enabled ==false||
				cameraList[i].depth >= camera.depth || exemptedCamerasList.Contains(cameraList[i]))
			{
				cameraList.RemoveAt(i);
				// Steps back so the camera that shifts into slot i after RemoveAt is also checked.
				i--;
			}
		}

        // Disabled so Unity stops rendering them itself; GetCameraRender draws them on demand
        // instead.
        foreach (Camera cam in cameraList)
		{
			cam.enabled = false;
		}
	}

	void OnDisable()
	{
        foreach (Camera cam in cameraList)
		{
			// Cameras destroyed while the effect was active compare equal to null and are skipped.
			if (cam==null) {
				continue;
			}
			cam.enabled = true;
		}

        if(textureRender != null) {
            DestroyImmediate(textureRender);
        }
        
        if(onlyOnce == true && onlyOnceRender != null) {
            DestroyImmediate(onlyOnceRender);
        }
	}

    /// <summary>
    /// Drops the cached frame on regaining focus; since OnRenderImage rebuilds onlyOnceRender
    /// whenever it is null, the next frame renders it again.
    /// </summary>
    private void OnApplicationFocus(bool isFocused) {
        if(isFocused == true && onlyOnce == true && onlyOnceRender != null) {
            DestroyImmediate(onlyOnceRender);
            onlyOnceRender = null;
        }
    }

    private RenderTexture GetCameraRender()
    {
        //We need to discard the RenderTexture — glClear isn't guaranteed to clear RenderTexture, 
        //especially not on mobile GPUs where preserving alpha is expensive.
        textureRender.DiscardContents();
        
        RenderTexture.active = textureRender;
        
        
        // Cameras render in the order Camera.allCameras listed them, all into the same texture.
        // targetTexture is reset afterwards so they don't stay bound to it.
        foreach (Camera cam in cameraList)
        {
            cam.targetTexture = textureRender;
            cam.Render();
            cam.targetTexture =null;
        }
        
        RenderTexture.active = null;
        // The returned texture belongs to the caller, and OnRenderImage disposes of it.
        RenderTexture tempRender = ApplyEffect(textureRender);

        return tempRender;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{   
        // Until IsReady returns true, nothing is written to destination.
        if(IsReady() == false) {
            return;
        }
        
        if(onlyOnce == true) {
            if(onlyOnceRender == null) {
                RenderTexture newContainer = GetCameraRender(); 
                onlyOnceRender = new RenderTexture(newContainer.width, newContainer.height,0,newContainer.format);
                
                Graphics.Blit(newContainer, onlyOnceRender);
                // Disposal is chosen by IsCreated: the texture is destroyed when that is true and
                // returned with ReleaseTemporary otherwise.
                if(newContainer.IsCreated() == true) {
                    DestroyImmediate(newContainer);
                }
                else {
                    RenderTexture.ReleaseTemporary(newContainer);
                }
            }
            
            // Every frame after the first reuses the cached copy without rendering the hidden
            // cameras.
            Graphics.Blit(onlyOnceRender, destination);
        }
        else {
            RenderTexture tempRender = GetCameraRender();
            
            Graphics.Blit(tempRender, destination);
            
            if(tempRender.IsCreated() == true) {
                DestroyImmediate(tempRender);
            }
            else {
                RenderTexture.ReleaseTemporary(tempRender);
            }
        }             
    }

	abstract protected RenderTexture ApplyEffect (RenderTexture renderTexture);
    
	abstract protected bool IsReady();
}
