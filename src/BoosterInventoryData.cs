/*
 * Serializable name-and-count pair for one booster, keyed by name when booster lists are merged.
 */
using UnityEngine;
using System;

[Serializable]
public class BoosterInventoryData {
	public string name;
	public int count;

	public BoosterInventoryData() {
		this.name = string.Empty;
		this.count = 0;
	}

	public BoosterInventoryData(string name, int count) {
		this.name = name;
		this.count = count;
	}
}
