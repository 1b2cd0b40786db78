/*
 * Holds a serialized array of helmet positions set in the Inspector.
 */
using UnityEngine;

public class GravityHelmetPositions : MonoBehaviour {

	[SerializeField]
	public Vector3[] helmetPositions;
}
