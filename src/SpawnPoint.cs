using UnityEngine;

/// <summary>
/// A spawn rectangle spanned by two corner objects, in world space.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public GameObject spawnCorner1;
	public GameObject spawnCorner2;

	public Vector3 MinPosition
	{
		get { return Vector3.Min(spawnCorner1.transform.position, spawnCorner2.transform.position); }
	}

	public Vector3 MaxPosition
	{
		get { return Vector3.Max(spawnCorner1.transform.position, spawnCorner2.transform.position); }
	}

	/// <summary>
	/// A strip one unit high just above the screen, as wide as the 768-pixel base screen, at 100
	/// pixels a unit with the camera at 0: 1024 gives x -3.84..3.84, y 5.12..6.12.
	/// </summary>
	public void CreateDefault(float screenHeight)
	{
		float top = screenHeight / 200f;
		spawnCorner1 = CreateCorner("Point1", new Vector3(-3.84f, top, 0f));
		spawnCorner2 = CreateCorner("Point2", new Vector3(3.84f, top + 1f, 0f));
	}

	private GameObject CreateCorner(string cornerName, Vector3 position)
	{
		GameObject corner = new GameObject(cornerName);
		corner.transform.parent = transform;
		corner.transform.position = position;
		return corner;
	}
}
