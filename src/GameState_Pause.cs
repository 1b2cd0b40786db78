/*
 * Handles the Pause state: on entry it stops the dragon_hint sound, cancels any touch in progress
 * and posts ON_PAUSESTATE_START.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_Pause : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 

		SoundManager.Instance.StopSFX("dragon_hint");
		GamePlayManager.Instance.TouchCancelled();

		EventBroadcaster.Instance.PostEvent (EventNames.ON_PAUSESTATE_START);
		
	}
	
	public void UpdateState(System.Enum state) 
	{ 
		
	}
	
	public void EndState(System.Enum oldState, System.Enum newState) { }

}
