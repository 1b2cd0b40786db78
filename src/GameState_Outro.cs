/*
 * Handles the Outro state, posting ON_GAMPLAY_FINISHED on entry and doing nothing per frame or on
 * exit.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;
using UnityEngine.Events;

public class GameState_Outro : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 

		EventBroadcaster.Instance.PostEvent (EventNames.ON_GAMPLAY_FINISHED);

	}
	
	public void UpdateState(System.Enum state) { }
	public void EndState(System.Enum oldState, System.Enum newState) { }

}
