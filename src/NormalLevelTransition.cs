/*
 * Moves the map character from the current level's node to the next one. Initialize places the
 * character at its start point, jumps the camera straight to the end view and locks the current
 * level's button, after which TransitionUpdate is called each frame.
 */
using UnityEngine;

public class NormalLevelTransition : ITransition {

	private GameObject character;

	private WorldMapLevelHandler worldMapLevelHandler;

	private Vector3 	newCharacterPosition;
	private Vector3 	newMapPosition;
	private float 		ANIMATION_TIME_DELTA_CONST = 150;

	public NormalLevelTransition(GameObject character, WorldMapLevelHandler worldMapLevelHandler) 
	{
		this.character					= character;
		this.worldMapLevelHandler		= worldMapLevelHandler;
	}

	public void Initialize() 
	{
		Debug.Log("<color=green>INITIALIZING NORMAL TRANSITION</color>");

		character.transform.localPosition 			= WorldMapPositionHolder.Instance.GetCharacterStartPosition (worldMapLevelHandler);
		newCharacterPosition 						= WorldMapPositionHolder.Instance.GetCharacterEndPosition (worldMapLevelHandler);
		newMapPosition 								= WorldMapPositionHolder.Instance.GetMapEndPosition 		(worldMapLevelHandler);
		WorldMapScroller.Instance.UpdateCameraPosition (newMapPosition);
		worldMapLevelHandler.GetLevelButtonComponent (LevelProgressionManager.Instance.GetCurrentLevel ()).Lock ();
	}

	public void TransitionUpdate() 
	{
		// Steps at 150 units per second scaled by frame time, for example 2.5 units at 60 fps,
		// until within one unit of the target, then hands control back to
		// WorldMapTransitionHandler.
		if (Vector3.Distance (character.transform.localPosition, newCharacterPosition) > 1f) 
		{
			ANIMATION_TIME_DELTA_CONST 					= Time.deltaTime * 150;
			character.transform.localPosition 			= Vector3.MoveTowards(character.transform.localPosition, newCharacterPosition, ANIMATION_TIME_DELTA_CONST);
		}
		else
		{
			WorldMapTransitionHandler.Instance.FinishLevelTransition ();
		}
	}

	public void Finish() 
	{

	}




}
