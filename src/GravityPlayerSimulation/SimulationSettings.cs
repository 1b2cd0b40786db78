/*
 * Holds the simulation options set in the Unity inspector and exposes them read-only: the ability
 * type, whether to show info, and the wait time in seconds, which defaults to 1.
 */
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationSettings : MonoBehaviour
    {
        [SerializeField]
        private SimulationAbilityType simulationType;

        [SerializeField]
        private bool showInfo = false;
        
        [SerializeField]
        private float waitingTime = 1f;

        public SimulationAbilityType SimulationType
        {
            get { return simulationType; }
        }

        public float WaitingTime
        {
            get { return waitingTime; }
        }

        public bool ShowInfo
        {
            get { return showInfo;  }
        }
        
    }
}
