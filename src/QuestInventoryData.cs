/*
 * Serializable records used by DNCQuestData. QuestInventoryData holds a quest id, a progress
 * counter and a claimed flag; the quest merger matches it by questId. ActiveQuestInventoryData
 * holds the current main quest id and the side quest ids.
 */
using UnityEngine;
using System;

[Serializable]
public class QuestInventoryData {
	public string questId;
	public int questProgress;
	public bool isClaimed;

	public QuestInventoryData() {
		this.questId = string.Empty;
		this.questProgress = 0;
		this.isClaimed = false;
	}

	public QuestInventoryData(string questId, int questProgress, bool isClaimed = false) {
		this.questId = questId;
		this.questProgress = questProgress;
		this.isClaimed = isClaimed;
	}
}

[Serializable]
public class ActiveQuestInventoryData {
	public string mainQuestId;
	public string[] sideQuestIds;

	public ActiveQuestInventoryData() {
		this.mainQuestId = string.Empty;
		// Starts with an empty array rather than null, so it can be enumerated without a null
		// check.
		this.sideQuestIds = new string[]{ };
	}

	public ActiveQuestInventoryData(string mainQuestId, string[] sideQuestIds) {
		this.mainQuestId = mainQuestId;
		// Keeps the given array reference itself, not a copy.
		this.sideQuestIds = sideQuestIds;
	}
}
