using UnityEngine;

/// <summary>
/// Each frame, every anchored joint on the target has its connected anchor set to this object's
/// world position.
/// </summary>
public class RopePositionUpdater : MonoBehaviour {

	[SerializeField]
	GameObject target;
	AnchoredJoint2D[] jointsList;
	Transform selfTransform;

	// Use this for initialization
	void Start () {
		// The joints are gathered once. Joints added to the target later are not updated.
		jointsList = target.GetComponents<AnchoredJoint2D>();
		selfTransform = transform;

		UpdatePosition();
	}
	
	// Update is called once per frame
	void Update () {
		UpdatePosition();
	}

	void UpdatePosition() {
		foreach( AnchoredJoint2D joint in jointsList ) {
			joint.connectedAnchor = selfTransform.position;
		}
	}
}
