using System.Collections.Generic;
/// <summary>
/// Persistence for active quests and player progress between sessions.
/// </summary>
public abstract class QuestWriter {
	protected QuestWriter() {}
	
	/**
	 * Stores the active quests, in preparation for the next session
	 */
	public abstract void StoreActiveQuests( MainQuest mainQuest, SideQuest[] sideQuestList );
	
	/**
	 * Saves the progress of the user for main quests.
	 */
	public abstract void SaveMainQuestProgress( Dictionary<string, MainQuest> mainQuestTable );
	
	/**
	 * Saves the progress of the user for side quests.
	 */
	public abstract void SaveSideQuestProgress( Dictionary<string, SideQuest> sideQuestTable );
}
