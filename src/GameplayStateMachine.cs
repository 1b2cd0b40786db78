/*
 * Defines the gameplay states and thin wrappers that switch between them through the base
 * ChangeState. Only GameStart and InGame can be paused. PauseGame records the state it leaves, and
 * Unpause reads it to choose where to resume. The wrapper names do not always match their targets:
 * GameProper goes to Intro and ContinueGame goes to Restart.
 */
using UnityEngine;

public class GameplayStateMachine : AbstractStateMachine {

	public enum GameState {
	    Initialize,//load data and elements 
		Intro,//display goal and other popups before we start the game
		GameStart, /*Setup the UI here and Intro animations of the level*/
		InGame,
		Stopped,
		Outro,
		End,
		Restart,
		Pause,
		Unpause
	}
	
	private GameState prePauseState;
	public GameState PrePauseState {
		get {
			return prePauseState;
		}
	}
	
	/// <summary>
	/// Gives the base class the enum whose values are the states.
	/// </summary>
	public override System.Type GetStateType() 
	{
		return typeof(GameState);
	}

	public void StartGame()
	{
		ChangeState(GameState.GameStart);
	}

	public void GameProper()
	{
		ChangeState(GameState.Intro);
	}
	
	public bool AllowPause()
	{
		return CurrentState.Equals(GameState.GameStart) || CurrentState.Equals(GameState.InGame);
	}
	
	public void PauseGame()
	{
		if(AllowPause()) {
			// Set only when the pause is allowed, so a refused pause keeps the earlier value.
			prePauseState = (GameState)CurrentState;
			ChangeState(GameState.Pause);
		}
	}
	
	public void ResumeGame()
	{
		ChangeState(GameState.Unpause);
	}

	public void RestartGame()
	{
		ChangeState(GameState.Initialize);
	}

	public void ContinueGame()
	{
		ChangeState(GameState.Restart);
	}

	public void StopGame()
	{
		ChangeState(GameState.Stopped);
	}
	
	public void ToGamePlay()
	{
		ChangeState(GameState.InGame);
	}
	
	public void ToOutro()
	{
		ChangeState(GameState.Outro);
	}
	
	public void ToEndGame()
	{
		ChangeState(GameState.End);
	}
	
	public void ShowGameState() {
		Debug.Log("Game state: "+CurrentState);
	}

	public bool InInGameState()
	{
		return CurrentState.Equals(GameState.InGame);
	}

	public bool InTutorialState()
	{
		// True in GameStart whether or not a tutorial is actually running.
		return CurrentState.Equals(GameState.GameStart);
	}

	public bool InPausedState()
	{
		return CurrentState.Equals(GameState.Pause);
	}

	public bool InStopGameState()
	{
		return CurrentState.Equals(GameState.Stopped);
	}
}
