/*
 * Runs the world-map sequence after a boss level is cleared: the character is placed at its start
 * point, the camera jumps to the destination, and after a delay the character walks to its end
 * point before control returns to WorldMapTransitionHandler. A small state machine drives this,
 * with TransitionUpdate called each frame after Initialize. The state leaves NONE only through the
 * delayed coroutine or the ON_BOSS_COMPLETE_POPUP_SHOWN event, which the constructor subscribes to
 * and Finish unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class BossLevelCompleteTransition : ITransition {

	private bool 		isShowPopup;
	private GameObject 	character;
	private GameObject 	screenBlocker;

	private WorldMapLevelHandler 	worldMapLevelHandler;

	private Vector3 	newCharacterPosition;
	private Vector3 	newMapPosition;
	private float 		ANIMATION_TIME_DELTA_CONST 	= 150;

	private bool 		isBossCompletePopupShown 	= false;

	private TransitionState 	transitionState;

	public BossLevelCompleteTransition(GameObject character, WorldMapLevelHandler worldMapLevelHandler) 
	{
		this.character					= character;
		this.worldMapLevelHandler		= worldMapLevelHandler;

		EventBroadcaster.Instance.AddObserver (EventNames.ON_BOSS_COMPLETE_POPUP_SHOWN, MoveState);
	}

	public void Initialize() 
	{
		character.transform.localPosition 			= WorldMapPositionHolder.Instance.GetCharacterStartPosition (worldMapLevelHandler);
		newCharacterPosition 						= WorldMapPositionHolder.Instance.GetCharacterEndPosition (worldMapLevelHandler);
		newMapPosition 								= WorldMapPositionHolder.Instance.GetMapEndPositionScaled 	(worldMapLevelHandler);
		WorldMapScroller.Instance.UpdateCameraPosition (newMapPosition);

		worldMapLevelHandler.GetLevelButtonComponent (LevelProgressionManager.Instance.GetCurrentLevel ()).Lock ();
		transitionState = TransitionState.NONE;

		// The delay runs through LoadSemaphore.StartCoroutineFunction because this class is not a
		// MonoBehaviour and cannot start coroutines itself.
		LoadSemaphore.StartCoroutineFunction (DelayTransitionChange());
	}

	public IEnumerator DelayTransitionChange()
	{
		// After 2.5 seconds there are two outcomes. Either the share panel is shown and the state
		// stays NONE until the popup event calls MoveState, or the walk starts straight away.
		yield return new WaitForSeconds (2.5f);
		if(DNCStaticGameVariables.GetGameCompleteBossLevel() && !PPLSDK.IsLoggedIn)
		{
			ViewHandler.Instance.Show ("ShareBossCompletePanel");
		}
		else
		{
			transitionState = TransitionState.MOVE;
		}
	}

	public void TransitionUpdate() 
	{
		switch (transitionState) {
			case TransitionState.MOVE:
				PanToNextLevel ();
				break;
					
			case TransitionState.FINISH:
				FinishTransition ();
				break;
		}

	}

	public void Finish() 
	{
		EventBroadcaster.Instance.RemoveObserver (EventNames.ON_BOSS_COMPLETE_POPUP_SHOWN);
	}

	private void PanToNextLevel() 
	{
		if (Vector3.Distance (character.transform.localPosition, newCharacterPosition) > 1f) 
		{
			// The step is 150 units per second scaled by frame time, for example 2.5 units at 60
			// fps. MoveTowards never overshoots, and the walk ends once the character is within
			// one unit of the target, without snapping onto it.
			ANIMATION_TIME_DELTA_CONST 					= Time.deltaTime * 150;
			character.transform.localPosition 			= Vector3.MoveTowards(character.transform.localPosition, newCharacterPosition, ANIMATION_TIME_DELTA_CONST);
		}
		else
		{
			transitionState 							= TransitionState.FINISH;
		}

	}

	private void FinishTransition() 
	{
		WorldMapTransitionHandler.Instance.FinishLevelTransition (); 
	}

	private void MoveState()
	{
		transitionState = TransitionState.MOVE;
	}

	private enum TransitionState 
	{
		NONE,
		MOVE,
		FINISH
	}


}
