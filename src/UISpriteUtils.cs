/*
 * Sets a sprite's image and fits it to one given dimension while keeping its proportions.
 */
using UnityEngine;

public class UISpriteUtils 
{
	public static void SetIconBasedOnWidth(UISprite sprite, string name, int width)
	{
		sprite.spriteName = name;
		// With the aspect free, the sprite is reset to its native size, so the later locked width
		// scales the height from its native proportions.
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		sprite.width = width;
	}
	
	public static void SetIconBasedOnHeight(UISprite sprite, string name, int height)
	{
		sprite.spriteName = name;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		sprite.height = height;
	}
}
