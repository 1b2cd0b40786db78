using UnityEngine;

/// <summary>
/// This class adds no behaviour beyond GravityBomb; the per-type explosion logic sits in the
/// GravityBombTrigger component.
/// </summary>
public class GravityAreaBomb : GravityBomb {

	// Use this for initialization
    
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
