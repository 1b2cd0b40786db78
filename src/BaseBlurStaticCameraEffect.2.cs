/*
 * Blurs a captured frame and hands the result to a subclass. ApplyEffect shrinks the source into a
 * small temporary texture, runs a vertical and then a horizontal shader pass for each iteration,
 * and reads the final texture back into a Texture2D for SetTexture. Whether a capture may start
 * depends on the subclass's HasRendercontainer.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class BaseBlurStaticCameraEffect : BaseStaticCameraEffects
{
	public int iterations = 1;
	public float blurSpread = 0.003f;
	public Shader blurShader = null;

	private Material blurMaterial;


	protected override bool ReadyToCapture ()
	{
		return HasRendercontainer ();
	}

	protected abstract bool HasRendercontainer();

	protected abstract void SetTexture(Texture destination);

	protected override void ApplyEffect (Texture source)
	{
		// Integer division gives a quarter-size target, for example 1920x1080 becomes 480x270, so
		// every blur pass works on a sixteenth of the pixels.
		RenderTexture scaledDownTexture = RenderTexture.GetTemporary (Screen.width/4, Screen.height/4, 0);
		
		scaledDownTexture.filterMode = FilterMode.Bilinear;
		
		Graphics.Blit (source, scaledDownTexture);


		blurMaterial = new Material (blurShader);
		blurMaterial.hideFlags = HideFlags.DontSave;
		
		// Each pass releases its input once it has been drawn from, so only the newest texture is
		// still held. With iterations set to 0 the loop is skipped and the shrunken copy is read
		// back unblurred.
		for(int i = 0; i < iterations; i++) {
			
			
			RenderTexture renderTexture1 = RenderTexture.GetTemporary (scaledDownTexture.width, scaledDownTexture.height, 0);
			
			
			// vertical pass
			blurMaterial.SetFloat ("_VerticalBlur", blurSpread);
			Graphics.Blit(scaledDownTexture, renderTexture1, blurMaterial, 0);
			RenderTexture.ReleaseTemporary(scaledDownTexture);
			
			// horizontal pass
			RenderTexture renderTexture2 = RenderTexture.GetTemporary (renderTexture1.width, scaledDownTexture.height, 0);
			blurMaterial.SetFloat ("_HorizontalBlur", blurSpread);
			Graphics.Blit(renderTexture1, renderTexture2, blurMaterial, 1);
			RenderTexture.ReleaseTemporary(renderTexture1);
			
			scaledDownTexture = renderTexture2;
		}

	
		// The readback leaves a Texture2D that stays alive after the temporary texture is released
		// on the next line.
		Texture finalTexture = RenderTextureToTexture2D (scaledDownTexture);
		RenderTexture.ReleaseTemporary (scaledDownTexture);

		SetTexture (finalTexture);

	}

}
