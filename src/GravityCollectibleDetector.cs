/*
 * Moves the detector with level scrolling and reacts when a collectible touches it. If scroll
 * areas remain, the touch starts the next scroll; otherwise the collectible is sent
 * "HitCollectibleDetector". The scroll event is observed only while enabled, and the local
 * position saved at enable is the base for scroll offsets.
 */
using UnityEngine;
using GravityInGame;

public class GravityCollectibleDetector : MonoBehaviour {
	
	private Vector3 originalPosition;

	private int currentArea = 1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D collider) {
		GravityCollectible hitCollectible = collider.gameObject.GetComponent<GravityCollectible>();
		if (hitCollectible != null) {
			bool proceed = true;
			if (GamePlayVariables.HasScrollArea && 
			    GamePlayVariables.currentScrollArea < GamePlayVariables.maxScrollArea) {
				proceed = false;
				GamePlayManager.Instance.GetBlockerHandler().StartLevelScrolling();
			}

			if (proceed) {
				collider.gameObject.SendMessage("HitCollectibleDetector");
			}
		}
	}

	void OnEnable() {
		originalPosition = transform.localPosition;
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, StartScrolling);
	}

	void OnDisable() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_TRIGGER_BLOCKERSCROLL, StartScrolling);
	}


	public void StartScrolling(Parameters scrollParams) {
		int areaCount = scrollParams.GetIntExtra("areaIndex", 0);

		// Area indices below 1 leave the detector where it is.
		if (areaCount < 1) {
			return;
		}

		currentArea = areaCount + 1;

		Vector3 newPos = gameObject.transform.position;
		// The new local y is the enable-time local y minus the event's y, which defaults to the
		// current world y; x and z come from the world position. With original y 2 and event y 10,
		// local y becomes −8.
		newPos.y = originalPosition.y - scrollParams.GetFloatExtra("y", newPos.y);
		gameObject.transform.localPosition = newPos;
	}

}
