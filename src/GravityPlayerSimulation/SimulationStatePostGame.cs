/*
 * Post-game state with no per-frame work. OnGui only draws, as a text area, the last string passed
 * to SetDisplayString, which stays empty until one is set.
 */
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationStatePostGame : SimulationState
    {
        string displayString = string.Empty;
        
        public SimulationStatePostGame()
        {
        }
        public SimulationStateType GetStateType()
        {
            return SimulationStateType.POST_GAME;
        }

        public void Start()
        {
            
        }

        public void Update()
        {
            
        }

        public void OnGui()
        {
            GUILayout.TextArea(displayString);
        }

        public void End()
        {
            
        }

        public void SetDisplayString(string newText)
        {
            displayString = newText;
        }
    }
}
