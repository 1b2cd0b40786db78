/*
 * Shows and hides kingObject in response to two broadcast events. It registers for them in Awake
 * and removes them in OnDestroy.
 */
using UnityEngine;

public class WanderKingAnimHandler : MonoBehaviour {
	private const string ANIMATION_CLIP_NAME = "KingWanderRightAnim";

	[SerializeField] private GameObject kingObject;

	void Awake() {
		EventBroadcaster.Instance.AddObserver("START_KING_WANDER_ANIM", Activate);
		EventBroadcaster.Instance.AddObserver("END_KING_WANDER_ANIM", Deactivate);
	}

	void OnDestroy() {
		EventBroadcaster.Instance.RemoveObserver("START_KING_WANDER_ANIM");
		EventBroadcaster.Instance.RemoveObserver("END_KING_WANDER_ANIM");
	}

	void Deactivate() {
		kingObject.SetActive(false);
	}
	void Activate() {
		kingObject.SetActive(true);
	}
}
