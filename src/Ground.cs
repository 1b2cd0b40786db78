using UnityEngine;

public class Ground : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other)
	{
		// Anything entering the ground trigger is destroyed, not just pieces.
		Destroy(other.gameObject);
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
