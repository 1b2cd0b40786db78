/*
 * Base for map objects, with empty show and hide hooks that subclasses override.
 */
using UnityEngine;

public class WorldMapObject : MonoBehaviour {

	public virtual void OnObjectShown() {}
	public virtual void OnObjectHidden() {}
}
