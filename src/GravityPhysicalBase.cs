/*
 * On Awake, finds child objects named WallContainer and SpawnContainer and uses them in place of
 * the inspector-assigned containers. If a child is missing, the serialized reference is kept.
 * ClearContents destroys the children of both containers.
 */
using UnityEngine;

public class GravityPhysicalBase : MonoBehaviour
{
	/*
	 * Variables
	 */

	[SerializeField]
	private GameObject wallContainer;
	[SerializeField]
	private GameObject spawnContainer;

	// Use this for initialization
	void Awake()
	{
		Transform findWallContainer = gameObject.transform.FindChild("WallContainer");
		Transform findSpawnContainer = gameObject.transform.FindChild("SpawnContainer");
		if(findWallContainer != null)
			wallContainer = findWallContainer.gameObject;
		if(findSpawnContainer != null)
			spawnContainer = findSpawnContainer.gameObject;
	}

	/*
	 * Public
	 */

	public void ClearContents()
	{
		// Empties the walls and then the spawn objects, leaving the containers themselves in
		// place.
		GravityUtils.DestroyChildren(wallContainer);
		GravityUtils.DestroyChildren(spawnContainer);
	}
}
