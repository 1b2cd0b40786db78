using UnityEngine;

/// <summary>
/// Has no behaviour; attaching it to an object does nothing.
/// </summary>
public class GameElementHandler : MonoBehaviour {
	#region unity methods

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	#endregion
}
