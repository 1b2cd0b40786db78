using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game Element
/// it should be attached on every block, when block is destroyed then the element will be automatically gone as well.
/// </summary>

public class GameElement : MonoBehaviour {

	#region variables
	// Serialize Element type
	[SerializeField]
	private ElementType elementType;

	// Variable that holds direction axis
	private List<Vector2> axisList = new List<Vector2>() {
		Vector2.up,
		-Vector2.up,
		Vector2.right,
		-Vector2.right
	};
	#endregion

	#region unity methods
	// Update is called once per frame
	void Update () {
		// for indicator purpose
		if (elementType == ElementType.BLOCKER) {
			// Draws all four axes in blue-less default color for 10 units each frame, shown only
			// in the Scene view; the confinement check itself casts 20 units, so the drawn rays
			// are half its reach.
			for (int i = 0 ; i < axisList.Count ; i++) {
				Debug.DrawRay(transform.position, transform.TransformDirection(axisList[i]) * 10);
			}
		}

		// for debugging (check if confined)
		if (Input.GetKeyDown (KeyCode.F5) && elementType == ElementType.BLOCKER) {
			// Logged as an error only so it stands out in the console; F5 checks just this
			// element, and every blocker in the scene answers the same key press.
			Debug.LogError ("IsConfined:" + CheckIfConfined ());
		}
	}
	#endregion

	#region Getters
	/// <summary>
	/// Read-only accessor, used by CheckIfConfined on other elements to tell blockers apart.
	/// </summary>
	public ElementType GetElementType {
		get {
		return elementType;
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Checks if confined or not
	/// </summary>
	public bool CheckIfConfined() {
		// initialize list holder for hit result
		List<bool> hitResultList = new List<bool> ();
		// One slot per entry in axisList, in the same order; a slot stays false unless a blocker
		// is found along that axis.
		hitResultList.AddRange (new bool[] { false, false, false, false });

		// iterate for every direction axis
		for (int i = 0; i < axisList.Count; i++) {
			// Casts along the world axis, not the rotated one drawn in Update, so a rotated
			// element is still tested up, down, right and left in world space. Hits beyond 20
			// units are ignored.
			RaycastHit[] hit = Physics.RaycastAll (transform.position, axisList [i], 20);
			// Logs every hit on this axis, blockers or not, each time the check runs.
			DisplayHitNames (hit, i);
			// iterate for every element hit
			for (int x = 0; x < hit.Length; x++) {
				// get game element component
				GameElement hitElement = hit [x].transform.GetComponent<GameElement> ();

				// check if hit object has gameElement and if element is blocker
				if (hitElement != null && hitElement.GetElementType == ElementType.BLOCKER) { 
					// One blocker is enough for an axis; later hits on the same ray are not
					// examined.
					hitResultList [i] = true;		
					break;
				}
			}
		}

		// after all the list of bool will be evaluated on all the axis,
		// if all axis is blocked, return true
		return hitResultList.TrueForAll (delegate(bool hit) {
			// Every one of the four axes must have found a blocker; a single open side makes the
			// element not confined.
			bool trueHit = true;
			return hit == trueHit;
		});
	}

	/// <summary>
	/// The index must follow axisList order: 0 up, 1 down, 2 right, 3 left. Any other index leaves
	/// the label empty but still lists the hit names.
	/// </summary>
	private void DisplayHitNames(RaycastHit[] hit, int axisIndex) {
		if (hit == null || hit.Length == 0) {
			return;
		}

		string debugText = string.Empty;

		switch (axisIndex) {
		case 0 :
			debugText += "Axis: Up |";
			break;
		case 1 :
			debugText += "Axis: Bottom |";
			break;
		case 2 :
			debugText += "Axis: Right |";
			break;
		case 3 :
			debugText += "Axis: Left |";
			break;
		}

		foreach (RaycastHit h in hit) {
			debugText += h.transform.name + " | ";
		}

		Debug.LogError (debugText);
	}
	#endregion
}
