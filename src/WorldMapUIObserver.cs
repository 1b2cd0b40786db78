/*
 * When the world map UI closes while the level select HUD is active, opens a follow-up panel for
 * the last unlocked level. That is the chapter gate panel for a gate level, or else the briefing
 * screen set to that level.
 */
using UnityEngine;

public class WorldMapUIObserver : MonoBehaviour {
	void Awake() {
		EventBroadcaster.Instance.AddObserver(EventNames.ON_WORLD_MAP_UI_CLOSED, 
		                                      OnWorldMapUIClosed);
	}

	void OnDestroy() {
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_WORLD_MAP_UI_CLOSED);
	}

	void OnWorldMapUIClosed() {
		// Front and center - getting LevelBriefingScreen to pop-up after the map UI is closed.
		if(!ViewHandler.Instance.IsViewActive("LevelSelectHUDPanel"))
		{
			return;
		}
		
		int maxLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		if(maxLevel == 10005)
		{
			return;
		}

		if(LevelProgressionManager.Instance.IsChapterGate(maxLevel))
		{
			ViewHandler.Instance.Show("NewChapterGatePanel");
		}
		else
		{
			ViewHandler.Instance.Show("LevelBriefingScreenPanel");
			// Show must run first so the view is active when FindActiveView looks it up. The cast
			// assumes that view is a LevelObjectiveScreen.
			LevelObjectiveScreen levelObjectiveView = (LevelObjectiveScreen)ViewHandler.Instance.FindActiveView("LevelBriefingScreenPanel");
			levelObjectiveView.SetLevelToPlay(maxLevel);
		}
	}
}
