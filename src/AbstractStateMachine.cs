using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A state machine over the values of an enum (GetStateType). Each state is run by the component,
/// on this object or under it, whose class is named after the enum and the value, e.g.
/// GameState_InGame for GameState.InGame. ChangeState ends the old state, then starts the new
/// one; the current state is updated every frame once the machine has started.
/// </summary>
public abstract class AbstractStateMachine : MonoBehaviour
{
	public interface IStateFunctions
	{
		void StartState(Enum oldState, Enum newState);
		void UpdateState(Enum state);
		void EndState(Enum oldState, Enum newState);
	}

	private Dictionary<Enum, IStateFunctions> states;
	private Enum currentState;
	private bool started;

	public abstract Type GetStateType();

	/// <summary>
	/// Before the machine starts this is the enum's first value.
	/// </summary>
	public Enum CurrentState
	{
		get {
			if (currentState == null) {
				currentState = (Enum)Enum.GetValues(GetStateType()).GetValue(0);
			}
			return currentState;
		}
	}

	public void StartStateMachine(Enum startState)
	{
		started = true;
		currentState = startState;
		IStateFunctions functions = GetFunctions(startState);
		if (functions != null) {
			functions.StartState(startState, startState);
		}
	}

	/// <summary>
	/// The new state is current before the old one ends, so a state may change state again from its
	/// own StartState.
	/// </summary>
	public void ChangeState(Enum newState)
	{
		Enum oldState = CurrentState;
		currentState = newState;
		IStateFunctions functions = GetFunctions(oldState);
		if (functions != null) {
			functions.EndState(oldState, newState);
		}
		functions = GetFunctions(newState);
		if (functions != null) {
			functions.StartState(oldState, newState);
		}
	}

	private void Update()
	{
		if (!started) {
			return;
		}
		IStateFunctions functions = GetFunctions(CurrentState);
		if (functions != null) {
			functions.UpdateState(CurrentState);
		}
	}

	private IStateFunctions GetFunctions(Enum state)
	{
		if (states == null) {
			states = new Dictionary<Enum, IStateFunctions>();
			string prefix = GetStateType().Name + "_";
			foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true)) {
				IStateFunctions functions = behaviour as IStateFunctions;
				if (functions == null || !behaviour.GetType().Name.StartsWith(prefix)) {
					continue;
				}
				string stateName = behaviour.GetType().Name.Substring(prefix.Length);
				foreach (Enum value in Enum.GetValues(GetStateType())) {
					if (value.ToString() == stateName) {
						states[value] = functions;
					}
				}
			}
		}
		IStateFunctions result;
		if (!states.TryGetValue(state, out result)) {
			Debug.LogWarning(GetType().Name + ": no component for state " + state);
		}
		return result;
	}
}
