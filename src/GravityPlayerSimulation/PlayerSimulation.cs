/*
 * Runs an automated player as a state machine driven from a Unity component. Start subscribes to
 * the three game-end events and builds one state object per SimulationStateType. It also wires the
 * touch simulator's end callback and the waiting state's end callback back into this class. Each
 * frame, Update applies changes to enableSimulation, which can come from the inspector or the S
 * key, and then ticks the current state. While enabled, finishing a touch moves to waiting and
 * finishing the wait moves back to active, so the two alternate until a game-end event or
 * exhausted limits move to POST_GAME, which SetState never leaves.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityInGame;

namespace GravityPlayerSimulation
{
    public class PlayerSimulation : MonoBehaviour
    {
        [SerializeField]
        private bool enableSimulation;
        [SerializeField]
        private SimulationSettings settings;
        [SerializeField]
        private SimulationMetrics metrics;
        [SerializeField]
        private TouchTilesSimulation touchSimulator;

        /// <summary>
        /// The last applied value of enableSimulation. A difference between the two is what makes
        /// Update call CheckSimulationActivation.
        /// </summary>
        private bool simulatorActive;
        private Dictionary<SimulationStateType, SimulationState> states;
        private SimulationStateType currentState;

        private string guiState;
        private void Start()
        {
            EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED, EndSimulation);
            EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMELIMIT_REACHED, EndSimulation);
            EventBroadcaster.Instance.AddObserver(EventNames.INGAME_GAMELIMIT_REACHED_WITH_BOMBS, EndSimulation);

            if(touchSimulator != null)
            {
                touchSimulator.touchEndEvent = FinishedTouchSimulation;
            }

            states = new Dictionary<SimulationStateType, SimulationState>();

            SimulationStateDisabled disabledState = new SimulationStateDisabled();
            SimulationStateActive activeState = new SimulationStateActive();
            SimulationStateWaiting waitingState = new SimulationStateWaiting();
            SimulationStatePostGame postGameState = new SimulationStatePostGame();

            activeState.Setup(settings, metrics, touchSimulator);
            waitingState.Setup(settings);
            waitingState.waitEndEvent = FinishedWaitSimulation;

            states.Add(SimulationStateType.DISABLED, disabledState);
            states.Add(SimulationStateType.ENABLED_ACTIVE, activeState);
            states.Add(SimulationStateType.ENABLED_WAITING, waitingState);
            states.Add(SimulationStateType.POST_GAME, postGameState);

            // The initial state is assigned directly, so the disabled state's Start is never
            // called for it.
            currentState = SimulationStateType.DISABLED;

            guiState = "Simulation State: " + currentState.ToString();

            // Applies an enableSimulation already ticked in the inspector at startup, instead of
            // waiting for the next Update.
            CheckSimulationActivation();
        }

        private void Update()
        {
            // Debug key that only logs how many moves SimulationUtils currently finds.
            if(Input.GetKeyDown(KeyCode.A))
            {
                List<SimulationMove> moves = SimulationUtils.GetPossibleMoves();
                Debug.Log("MOves : " + moves.Count);
            }

            if(Input.GetKeyDown(KeyCode.S))
            {
                enableSimulation = !enableSimulation;
            }

            if (simulatorActive != enableSimulation)
            {
                CheckSimulationActivation();
            }
            
            states[currentState].Update();
        }

        private void OnGUI()
        {
            // states is null until Start has run, and the info overlay is drawn only when the
            // settings ask for it.
            if (states != null && settings.ShowInfo)
            {
                states[currentState].OnGui();
            }
        }

        private void OnDestroy()
        {
            EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_GAMELIMIT_REACHED, EndSimulation);
            EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_GAMEGOALS_ACHIEVED, EndSimulation);
            EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_GAMELIMIT_REACHED_WITH_BOMBS, EndSimulation);
        }

        /// <summary>
        /// Enabling enters ENABLED_ACTIVE and disabling enters DISABLED. The flag is then mirrored
        /// into GamePlayVariables.SimulationActive for other gameplay code.
        /// </summary>
        private void CheckSimulationActivation()
        {
            if (!simulatorActive && enableSimulation)
            {
                SetState(SimulationStateType.ENABLED_ACTIVE);
            }
            else if(simulatorActive && !enableSimulation)
            {
                SetState(SimulationStateType.DISABLED);
            }

            simulatorActive = enableSimulation;
            GamePlayVariables.SimulationActive = simulatorActive;
        }

        /// <summary>
        /// Ignores requests for the current state, and after POST_GAME ignores all requests, so
        /// disabling after the game ends leaves the state unchanged. A request for ENABLED_ACTIVE
        /// becomes POST_GAME when moves or time have run out. The old state's End runs before the
        /// new state's Start, and the new state gets the ability name and current metrics as its
        /// display text.
        /// </summary>
        public void SetState(SimulationStateType newState)
        {
            if (currentState == newState)
                return;

            if (currentState == SimulationStateType.POST_GAME)
                return;

            if (newState == SimulationStateType.ENABLED_ACTIVE)
            {
                if(GameRules.Instance.GetLimits().HasMovesLimit() && GameRules.Instance.GetLimits().MovesLeft <= 0)
                {
                    newState = SimulationStateType.POST_GAME;
                }
                else if(GameRules.Instance.GetLimits().HasTimeLimit() && GameRules.Instance.GetLimits().TimeLeft <= 0)
                {
                    newState = SimulationStateType.POST_GAME;
                }
            }

            SimulationState current = states[currentState];
            SimulationState next = states[newState];

            current.End();
            next.Start();

            string displayString = "Ability: " + settings.SimulationType.ToString() + "\n\n";
            next.SetDisplayString(displayString + metrics.GetMetrics());
            
            currentState = newState;
            guiState = "Simulation State: " + currentState.ToString();
        }

        /// <summary>
        /// Ignored while the simulator is switched off, so a touch that ends after disabling does
        /// not restart the loop.
        /// </summary>
        public void FinishedTouchSimulation()
        {
            if (simulatorActive)
            {
                SetState(SimulationStateType.ENABLED_WAITING);
            }
        }

        public void FinishedWaitSimulation()
        {
            if (simulatorActive)
            {
                SetState(SimulationStateType.ENABLED_ACTIVE);
            }
        }

        /// <summary>
        /// Shared handler for all three game-end events; the event parameters are not used.
        /// </summary>
        private void EndSimulation(Parameters parameters)
        {
            if (simulatorActive)
            {
                SetState(SimulationStateType.POST_GAME);
            }
        }
    }
}
