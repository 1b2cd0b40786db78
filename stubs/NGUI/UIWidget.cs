// Stands in for NGUI: UIWidget, a drawn UI element (colour, alpha, size, depth, aspect lock). Nothing is drawn;
// the host reads isVisible (active, enabled, final alpha above zero).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100, mHeight = 100, mDepth;
	[SerializeField] AspectRatioSource mKeep;
	public float aspectRatio = 1f;

	public Color color { get => mColor; set => mColor = value; }
	public override float alpha { get => mColor.a; set => mColor.a = value; }
	public int depth { get => mDepth; set => mDepth = value; }
	public bool isVisible => isActiveAndEnabled && finalAlpha > 0.001f;

	// Locking the aspect keeps the current width/height ratio; a locked side then follows the other.
	public AspectRatioSource keepAspectRatio
	{
		get => mKeep;
		set { if (value != AspectRatioSource.Free && mKeep == AspectRatioSource.Free && mHeight > 0) aspectRatio = (float)mWidth / mHeight; mKeep = value; }
	}
	public int width
	{
		get => mWidth;
		set
		{
			if (mKeep == AspectRatioSource.BasedOnHeight) return;
			mWidth = Mathf.Max(value, 2);
			if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		}
	}
	public int height
	{
		get => mHeight;
		set
		{
			if (mKeep == AspectRatioSource.BasedOnWidth) return;
			mHeight = Mathf.Max(value, 2);
			if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		}
	}

	// Snaps the position to whole pixels.
	public virtual void MakePixelPerfect()
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}
