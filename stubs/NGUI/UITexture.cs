// Stands in for NGUI: UITexture, a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get => mTexture; set => mTexture = value; }
}
