/*
 * Running tallies of moves, destroyed cubes and bombs for the simulated player. PlayerSimulation
 * puts the GetMetrics text into the display string of each state it switches to, and ResetCounters
 * sets all three back to zero.
 */
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationMetrics : MonoBehaviour
    {
        private int movesCounter;
        private int cubesCounter;
        private int bombCounter;

        public void ResetCounters()
        {
            movesCounter = 0;
            cubesCounter = 0;
            bombCounter = 0;
        }

        public void MoveUsed()
        {
            movesCounter++;
        }

        public void BombUsed()
        {
            bombCounter++;
        }

        /// <summary>
        /// Adds the given number rather than one.
        /// </summary>
        public void CubesHit(int cubecount)
        {
            cubesCounter += cubecount;
        }

        public string GetMetrics()
        {
            string output = "Simulation Metrics: ";
            output += "\n moves used " + movesCounter;
            output += "\n cubes destroyed " + cubesCounter;
            output += "\n bombs used " + bombCounter;
            return output;        
        }
    }
}
