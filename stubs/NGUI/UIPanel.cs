// Stands in for NGUI: UIPanel, the container that draws the widgets under it (alpha and depth kept).
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
	public int depth { get => mDepth; set => mDepth = value; }
}
