/*
 * Holds a serialized set of booster chests and, when RefreshChests is called, recomputes each
 * chest's locked or unlocked state.
 */
using UnityEngine;


public class BoosterChestVerifier: MonoBehaviour {
	[SerializeField]
	private BoosterChestUnlockable[] boosterChests;

	// Use this for initialization
	void Start () {
	}
	
	void OnDestroy () {
	}

	public void RefreshChests() {
		for(int i = 0; i < boosterChests.Length; i++) {
			boosterChests[i].UpdateBoosterChest();
		}
	}
}
