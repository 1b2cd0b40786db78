/*
 * Shows and hides one overlay object through static calls. The first instance to wake registers
 * itself and starts hidden. Until then Show and Hide do nothing and IsActive returns false.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour{
	private static LoadingOverlay sharedInstance = null;

	void Awake ()
	{
		// Later instances do not replace the registered one, but they still hide themselves.
		if (sharedInstance == null) {
			sharedInstance = this;
		}
		Hide ();
	}
	
	public static void Show ()
	{
		if (sharedInstance == null) {
			return;
		}
		sharedInstance.gameObject.SetActive (true);
	}
	
	public static void Hide ()
	{
		if (sharedInstance == null) {
			return;
		}
		sharedInstance.gameObject.SetActive (false);
	}

	void SetLayerRecursively (GameObject go, int layerNumber)
	{
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
			trans.gameObject.layer = layerNumber;
		}
	}

	public static bool IsActive {
		get {
			return sharedInstance != null && sharedInstance.gameObject.activeSelf;
		}
	}
}
