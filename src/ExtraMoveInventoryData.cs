/*
 * Serializable level-id/count pair for extra moves; the parameterless constructor sets levelId -1,
 * count 0.
 */
using UnityEngine;
using System;

[Serializable]
public class ExtraMoveInventoryData {
	public int levelId;
	public int count;

	public ExtraMoveInventoryData() {
		this.levelId = -1;
		this.count = 0;
	}

	public ExtraMoveInventoryData(int levelId, int count) {
		this.levelId = levelId;
		this.count = count;
	}
}
