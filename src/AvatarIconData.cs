/*
 * Gives access to one avatar icon's picture transform and texture; setting Depth draws the icon
 * and frame at that depth and the picture one step below.
 */
using UnityEngine;

public class AvatarIconData : MonoBehaviour {
	
	[SerializeField] UITexture pictureSprite;
	[SerializeField] UISprite frameSprite;
	UISprite iconSprite;
	void Awake()
	{
		iconSprite = GetComponent<UISprite>();
	}
	
	public Transform AvatarTransform
	{
		get { return pictureSprite.transform; }
	}
	
	public Texture AvatarImage
	{
		set 
		{ 
			pictureSprite.mainTexture = value; 
		}
	}
	
	public int Depth
	{
		set 
		{ 
			iconSprite.depth = value;
			frameSprite.depth = value;
			pictureSprite.depth = value - 1;
		}
	}
}
