/*
 * Blurs a captured frame with a multi-pass shader and hands the result to a subclass as a texture.
 * ReadyToCapture creates the blur material the first time the shader is supported and the subclass
 * reports a render container. ApplyEffect uses that material, so it depends on an earlier
 * ReadyToCapture call that returned true. ApplyEffect runs shader pass 0 once and then two more
 * passes per iteration, moving between temporary render textures. It converts the last texture and
 * passes it to SetTexture.
 */
using UnityEngine;

public abstract class BaseBlurStaticCameraEffect : BaseStaticCameraEffects
{   
	public enum BlurType
	{
		StandardGauss = 0,
		SgxGauss = 1,
	}
	
	[Range(0.0f, 2.0f)]
	public int downSample = 1;
	
	[Range(0.0f, 10.0f)]
	public float blurSize = 3.0f;
	
	[Range(1, 4)]
	public int blurIterations = 2;
	
	public BlurType blurType= BlurType.StandardGauss;
	
	public Shader blurShader = null;

	/// <summary>
	/// Created lazily in ReadyToCapture and kept for later frames; DontSave keeps it out of scene
	/// saving.
	/// </summary>
	private Material blurMaterial = null;
	
	protected abstract bool HasRendercontainer();

	protected abstract void SetTexture(Texture destination);

    protected override bool ReadyToCapture()
    {
        var ready = (blurShader.isSupported && this.HasRendercontainer());
        
        // Do this when first blur is done
        if (ready == true && blurMaterial == null) {
            blurMaterial = new Material(blurShader);            
            blurMaterial.hideFlags = HideFlags.DontSave;
        }
        
        return ready;
    }

    protected override void ApplyEffect(Texture source) 
    {
    	float widthMod = 1.0f;
        
        // widthMod is fixed at 1, so the first pass spreads by exactly blurSize: blurSize 3 gives
        // (3, -3, 0, 0).
        blurMaterial.SetVector ("_Parameter", new Vector4 (blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
		
		int rtW = source.width;
		int rtH = source.height;
		RenderTexture originalBlur = RenderTexture.GetTemporary (rtW, rtH, 0, RenderTextureFormat.Default);
		originalBlur.filterMode = FilterMode.Bilinear;
        
		Graphics.Blit (source, originalBlur, blurMaterial, 0);
            
		// Picks the shader pass pair: StandardGauss uses passes 1 and 2, and SgxGauss uses passes
		// 3 and 4.
		var blurPassOffset = (blurType == BlurType.StandardGauss) ? 0 : 2;
        
        // plain old blurring    	
        for(int i = 0; i < blurIterations; i++)
        {
            // Each iteration widens the spread by its index: with blurSize 3, iteration 0 sends
            // (3, -3) and iteration 1 sends (4, -4).
            float iterationOffs = (i*1.0f);
            blurMaterial.SetVector ("_Parameter", new Vector4 (blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));
            
            RenderTexture blurX = RenderTexture.GetTemporary (rtW, rtH, 0, RenderTextureFormat.Default);
			blurX.filterMode = FilterMode.Bilinear;
            Graphics.Blit (originalBlur, blurX, blurMaterial, 1 + blurPassOffset);
            
            // The previous texture is released as soon as it has been read, so this method holds
            // at most two temporary textures at once.
            RenderTexture.ReleaseTemporary (originalBlur);
            originalBlur = blurX;
            
            blurX = RenderTexture.GetTemporary (rtW, rtH, 0, RenderTextureFormat.Default);
			blurX.filterMode = FilterMode.Bilinear;
            Graphics.Blit (originalBlur, blurX, blurMaterial, 2 + blurPassOffset);
            
            RenderTexture.ReleaseTemporary (originalBlur);
            originalBlur = blurX;
        }
		
		// With blurIterations at 0, this converts the pass-0 result directly.
		var tex = RenderTextureToTexture2D(originalBlur);
		RenderTexture.ReleaseTemporary (originalBlur);
		
		SetTexture(tex);
		tex = null;
    }
}
