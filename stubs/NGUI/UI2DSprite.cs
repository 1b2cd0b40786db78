// Stands in for NGUI: UI2DSprite, a widget showing a Unity Sprite.
using UnityEngine;

public class UI2DSprite : UIWidget
{
}
