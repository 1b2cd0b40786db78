// Stands in for NGUI: UISprite, a widget showing a sprite of an atlas by name (no atlas data here, so
// MakePixelPerfect keeps the size it has).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;
	public string spriteName { get => mSpriteName; set => mSpriteName = value; }
	public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}
