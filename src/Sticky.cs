/*
 * Glues any colliding GravityElement to this body with a near-zero-length DistanceJoint2D added on
 * the other object, anchored at the first contact point. UnStick destroys every joint it added and
 * then this component.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GravityElement))]
public class Sticky : MonoBehaviour {

	private List<DistanceJoint2D> stickList = new List<DistanceJoint2D>();

	public void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.GetComponent<GravityElement>() != null)
		{
			// TrueForAll is true on an empty list, so the first contact always sticks and later
			// ones stick only for objects not yet joined.
			if(stickList.TrueForAll(delegate(DistanceJoint2D joint)
			   {
					return joint.gameObject != col.gameObject;
			   }))
			{
				DistanceJoint2D joint = col.gameObject.AddComponent<DistanceJoint2D>();
				joint.connectedBody = rigidbody2D;

				Vector2 contactPoint = col.contacts[0].point;
				joint.anchor = col.transform.worldToLocalMatrix.MultiplyPoint(contactPoint);
				joint.connectedAnchor = transform.worldToLocalMatrix.MultiplyPoint(contactPoint);
				joint.collideConnected = true;
				joint.distance = 0.01f;
				stickList.Add(joint);
			}
		}
	}

    [ContextMenu("Unstick")] 
	public void UnStick()
	{
		foreach(DistanceJoint2D joint in stickList)
		{
			Destroy(joint);
		}
		Destroy(this);
	}


}
