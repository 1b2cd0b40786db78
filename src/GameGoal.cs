/*
 * Unity component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class GameGoal : MonoBehaviour {
		
	void Start() {
	}
	
	void Update() {
	}
}
