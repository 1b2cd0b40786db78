/*
 * Unlocks the current level's node on the world map as a coroutine: it plays the node's unlock
 * animation, waits for it to end, marks the node unlocked, pauses 0.75 seconds, and then reports
 * completion to WorldMapTransitionHandler.
 */
using UnityEngine;
using System.Collections;

public class LevelNodeUnlockAction : IUnlockAction {

	private WorldMapLevelHandler	worldMapLevelHandler;

	public LevelNodeUnlockAction(WorldMapLevelHandler worldMapLevelHandler) 
	{
		this.worldMapLevelHandler		= worldMapLevelHandler;
	}

	public void Initialize() 
	{

	}

	public IEnumerator SignalUnlock() 
	{
		ILevelButton levelButton = worldMapLevelHandler.GetLevelButtonComponent(LevelProgressionManager.Instance.GetCurrentLevel ());
		levelButton.PlayUnlockAnimation ();

		while (levelButton.IsUnlockAnimationPlaying()) 
		{
			yield return null;
		}

		levelButton.Unlock();

		yield return new WaitForSeconds(0.75f);

		WorldMapTransitionHandler.Instance.FinishUnlockNode();
	}

	public void Finish() 
	{

	}



}
