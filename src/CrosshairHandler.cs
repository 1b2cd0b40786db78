/*
 * Spawns copies of a template crosshair as children and keeps them in a list; index 0 is the one
 * that follows a target. SetTarget puts that crosshair on the target, or far off at (1000, 1000,
 * -1) for null. Update keeps it there while the target stays active, then drops the target and
 * leaves the marker where it was last.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrosshairHandler : MonoBehaviour {
	
	[SerializeField] private GameObject refCrosshairObject;
	private List<Crosshair> crossHairs;
	private GameObject target;
	
	void Awake() {
		crossHairs = new List<Crosshair>();
	}
	
	void OnDestroy() {
		crossHairs.Clear();
	}
	
	public void CreateCrosshairAt(GameObject target) {
		CreateCrosshairAt(target.transform.position);
	}
	
	public void CreateCrosshairAt(Vector3 pos) {
		// hard coded z index
		pos.z = 0.0f;
		GameObject go = Instantiate (refCrosshairObject) as GameObject;
		go.transform.parent = transform;
		go.SetActive(true);
		Crosshair cross = go.GetComponent<Crosshair>();
		cross.SetTarget(pos);
		crossHairs.Add(cross);
	}
	
	public void CleanCrosshairs() {
		// Walking backwards keeps RemoveAt from shifting entries not yet visited.
		for (int i = crossHairs.Count - 1; i >= 0; --i) {
			crossHairs[i].gameObject.SetActive(false);
			Destroy(crossHairs[i].gameObject);
			crossHairs.RemoveAt(i);
		}
	}
	
	public void MoveCrosshairTo(Vector3 pos, int idx = 0) {
		if (idx < crossHairs.Count) {
			crossHairs[idx].SetTarget(pos);
		}
		else {
			// The new crosshair is appended, not placed at idx: with an empty list and idx 3, it
			// lands at index 0.
			CreateCrosshairAt(pos);
		}
	}
	
	public void SetTarget(GameObject targetObject) {
		target = targetObject;
		if (target == null) {
			MoveCrosshairTo(new Vector3(1000.0f, 1000.0f, -1.0f), 0);
		}
		else {
			MoveCrosshairTo(target.transform.position, 0);
		}
	}
	
	void Update() {
		if (target != null) {
			if (target.activeSelf) {
				MoveCrosshairTo(target.transform.position, 0);
			}
			else {
				target = null;
			}
		}
	}
}
