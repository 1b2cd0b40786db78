/*
 * Handles the Restart state; its entry, update and exit methods are all empty, so entering it does
 * nothing.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_Restart : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 

	}
	
	public void UpdateState(System.Enum state) 
	{ 

	}
	
	public void EndState(System.Enum oldState, System.Enum newState) { }

}
