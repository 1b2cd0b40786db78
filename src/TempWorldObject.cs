/*
 * World-map object that deactivates itself as soon as OnObjectShown is called.
 */
using UnityEngine;

public class TempWorldObject : WorldMapObject 
{
	public override void OnObjectShown ()
	{
		gameObject.SetActive(false);
	}
}
