/*
 * Rope blocker whose saved data holds its transform, a target blocker's id and two anchor points.
 * GetRopeData writes that data and SetRopeData restores it, keeping the target id for later.
 * SetTargetBlocker must then run once all blockers exist. It finds the target by InstanceId and
 * adds a HingeJoint2D on the target, connected to the rope's end body.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GravityRope : GravityBlocker {

	[SerializeField]
	[ShowOnlyInScene]
	Rigidbody2D endRope;
	[ShowOnlyInScene]
	public GravityBlocker targetBlocker;
	[ShowOnlyInScene]
	public Vector2 anchorPos;
	[ShowOnlyInScene]
	public Vector2 connectAnchorPos;

 	/// <summary>
 	/// -1 means no target. SetRopeData fills it and SetTargetBlocker resolves it.
 	/// </summary>
 	int targetBlockerId = -1; 

	public GravityCore.RopeData GetRopeData() {
		
		// The field attachPos holds anchorPos and the field anchorPos holds connectAnchorPos.
		// SetRopeData maps them back the same way, so a save and load round trip keeps both
		// points.
		return new GravityCore.RopeData {
			instanceId = GetInstanceID(),
			type = (int)Type,
			prefabName = gameObject.name,
			startHitPoints = HitPoints,
			worldPosition = GravityDataUtils.Vector3ToFloat3(transform.position),
			worldRotation = GravityDataUtils.QuaternionToFloat4(transform.rotation),
			localScale = GravityDataUtils.Vector3ToFloat3(transform.localScale),
			kinematic = Body.isKinematic || Kinematic,
			tileName = tileName,
			targetBlocker = targetBlocker != null ? targetBlocker.GetInstanceID() : -1,
			attachPos = GravityDataUtils.Vector2ToFloat2(anchorPos),
			anchorPos = GravityDataUtils.Vector2ToFloat2(connectAnchorPos)
		};
	}
	
	public void SetRopeData(GravityCore.RopeData ropeData) {
		name = ropeData.prefabName;
		transform.position = GravityDataUtils.Float3ToVector3(ropeData.worldPosition);
		transform.rotation = GravityDataUtils.Float4ToQuaternion(ropeData.worldRotation);
		transform.localScale = GravityDataUtils.Float3ToVector3(ropeData.localScale);
		
		InstanceId = ropeData.instanceId;
		
		Type = (BlockerType)ropeData.type;
		Kinematic = ropeData.kinematic;
		
		Body.isKinematic = ropeData.kinematic;
		
		tileName = ropeData.tileName;
		
		name = ropeData.prefabName;

		anchorPos = GravityDataUtils.Float2ToVector2(ropeData.attachPos);
		connectAnchorPos = GravityDataUtils.Float2ToVector2(ropeData.anchorPos);

		targetBlockerId = ropeData.targetBlocker;
	}

	public void SetTargetBlocker(List<GravityBlocker> blockerList) {
		// If no blocker matches the stored id, no joint is added.
		targetBlocker = blockerList.Find(b => { return b.InstanceId == targetBlockerId; });

		if( targetBlocker != null ) {

			// Each call adds a new joint, so calling this again gives the target another hinge.
			HingeJoint2D tJoint = targetBlocker.gameObject.AddComponent<HingeJoint2D>();

			// Both anchors are stored in world space and turned into local space: connectAnchorPos
			// into the target's, and anchorPos into endRope's.
			tJoint.anchor = targetBlocker.transform.worldToLocalMatrix.MultiplyPoint(connectAnchorPos); //Input
			tJoint.connectedAnchor = endRope.transform.worldToLocalMatrix.MultiplyPoint(anchorPos); //Input
			tJoint.connectedBody = endRope; //Input Rigidbody which this body is connected too (i.e. the child)
		}
	}
}
