/*
 * One candidate move: the elements a touch would cover, plus the score SimulationAbilityGoal
 * writes onto it while ranking moves.
 */
using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    public class SimulationMove
    {
        private List<GravityTouchElement> elements;
        private int score;

        /// <summary>
        /// The list is stored as given, not copied, so Elements returns that same list.
        /// </summary>
        public SimulationMove(List<GravityTouchElement> newElements)
        {
            score = 0;
            elements = newElements;
        }

        public List<GravityTouchElement> Elements
        {
            get { return elements; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        /// <summary>
        /// True from five elements up; SimulationAbilityGoal adds 2 points to such moves.
        /// </summary>
        public bool IsBombPossible()
        {
            if(elements != null && elements.Count >= 5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// False for a null or empty list.
        /// </summary>
        public bool ContainsElement(GravityTouchElement touchElement)
        {
            if (elements != null && elements.Count > 0)
            {
                return elements.Contains(touchElement);
            }   
            return false;
        }

    }
}
