/*
 * State used while the simulation is off: every lifecycle method does nothing, and OnGui draws
 * nothing, so the stored display string is never shown.
 */
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationStateDisabled : SimulationState
    {
        string displayString = string.Empty;

        public SimulationStateDisabled()
        {
        }
        public SimulationStateType GetStateType()
        {
            return SimulationStateType.DISABLED;
        }

        public void Start()
        {
        }

        public void Update()
        {
        }

        public void OnGui()
        {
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
