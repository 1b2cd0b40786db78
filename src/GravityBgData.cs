/*
 * Holds two background atlas names as public fields that can be edited in the inspector.
 */
using UnityEngine;

public class GravityBgData : MonoBehaviour {

	[SerializeField] public string atlas1 = "background_atlas1_a";
	[SerializeField] public string atlas2 = "background_atlas1_b";

}
