using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed pool of connector and explosion objects, lent out by index and marked free again on
/// return.
/// </summary>
public class GravityPreloadedEffects : MonoBehaviour {
	[SerializeField] GameObject [] colorConnectors;
	List<bool> colorConnectorAvailability;

	[SerializeField] GameObject [] colorExplosions;
	List<bool> colorExplosionsAvailability;

	// Use this for initialization
	void Awake () {

	}

	/// <summary>
	/// Each enable rebuilds availability and deactivates everything, so anything lent out counts as
	/// free again.
	/// </summary>
	void OnEnable () {
		if (colorConnectors != null) {
			// Creating availability list
			colorConnectorAvailability = new List<bool>();
			for (int i = 0; i < colorConnectors.Length; i++) {
				colorConnectorAvailability.Add(true);
				// Connector entries cannot be null here, unlike explosion entries.
				colorConnectors[i].SetActive(false);
			}
		}
		
		if (colorExplosions != null) {
			// Creating availability list
			colorExplosionsAvailability = new List<bool>();
			for (int i = 0; i < colorExplosions.Length; i++) {
				colorExplosionsAvailability.Add(true);
				if(colorExplosions[i] != null) {
					colorExplosions[i].SetActive(false);
				}
			}
		}
	}

	// Interface

	// Gives color connectors, if available
	public List<GameObject> GetColorConnectors(int amount){
		List<GameObject> newConnectors = new List<GameObject>();
		
		if (colorConnectors != null) {
			// The whole pool is scanned for free slots, so fewer objects come back than asked
			// for only if not enough of them are free.
			int size = Mathf.Min(amount, colorConnectors.Length);
			for (int i = 0; i < colorConnectors.Length && newConnectors.Count < size; i++) {
				if (colorConnectorAvailability[i]) {
					newConnectors.Add(colorConnectors[i]);
					colorConnectorAvailability[i] = false;
				}
			}
		}
		
		return newConnectors;
	}
	
	// Tells the preloaded effects connector that it's returning
	public void ReturningConnector(GameObject connectorObject){
		if (colorConnectors != null && connectorObject != null) {
			for (int i = 0; i < colorConnectors.Length; i++) {
				if(colorConnectors[i] == connectorObject){
					// Returned objects are reparented to the pool, hidden, and moved to world
					// origin; objects not in the pool are ignored.
					connectorObject.transform.parent = this.gameObject.transform;
					connectorObject.SetActive(false);
					connectorObject.transform.position = Vector3.zero;
					colorConnectorAvailability[i] = true;
				}
			}
		}
	}
	
	// Gives color explosion, if available
	public List<GameObject> GetColorExplosions(int amount){
		List<GameObject> newExplosions = new List<GameObject>();
		
		if (colorExplosions != null) {
			int size = Mathf.Min(amount, colorExplosions.Length);
			for (int i = 0; i < colorExplosions.Length && newExplosions.Count < size; i++) {
				if (colorExplosionsAvailability[i]) {
					newExplosions.Add(colorExplosions[i]);
					colorExplosionsAvailability[i] = false;
				}
			}
		}
		
		return newExplosions;
	}
	
	// Tells the preloaded effects explosions that it's returning
	public void ReturningExplosions(GameObject explosionObject){
		if (colorExplosions != null && explosionObject != null) {
			for (int i = 0; i < colorExplosions.Length; i++) {
				if(colorExplosions[i] == explosionObject){
					explosionObject.transform.parent = this.gameObject.transform;
					explosionObject.SetActive(false);
					explosionObject.transform.position = Vector3.zero;
					colorExplosionsAvailability[i] = true;
				}
			}
		}
	}
}
