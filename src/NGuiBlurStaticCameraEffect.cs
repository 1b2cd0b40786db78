/*
 * Shows the blurred snapshot in an NGUI UITexture. The texture is hidden while a capture is
 * checked and turned on once the new image is set. Disabling or clearing destroys the old texture.
 */
using UnityEngine;

public class NGuiBlurStaticCameraEffect : BaseBlurStaticCameraEffect
{
	public UITexture uiTexture;


	protected override bool HasRendercontainer ()
	{
		if(uiTexture != null && uiTexture.enabled)
		{
			// Hiding the texture here keeps the previous image out of view until SetTexture
			// supplies the new one.
			uiTexture.enabled = false;
		}

		return uiTexture != null;
	}

	protected override void SetTexture (Texture destination)
	{
		uiTexture.mainTexture = destination;
		uiTexture.enabled = true;
	}


	protected override void ClearTexture ()
	{
		OnDisable();
	}

	void OnDisable() {
		if (uiTexture != null) {
			uiTexture.enabled = false;
			DestroyImmediate (uiTexture.mainTexture);
			uiTexture.mainTexture = null;

		}
	}
	
	

}
