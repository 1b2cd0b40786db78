/*
 * Chooses a move without scoring it: a random bomb when any exist, otherwise the biggest group of
 * matching elements found by the hint utilities. SimulationPathSearch then orders the chosen
 * elements into the longest path ending at the element picked as last. The search is cleaned up
 * before the list is returned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    public class SimulationAbilityDumb : SimulationAbility
    {
        public SimulationAbilityType GetAbilityType()
        {
            return SimulationAbilityType.DUMB;
        }

        public List<GravityTouchElement> Analyze()
        {
            List<GravityTouchElement> elementList = new List<GravityTouchElement>();

            // check for bombs
            GravityBombHandler bombHandler = GamePlayManager.Instance.GetBombHandler();
            if(bombHandler != null)
            {
                if(bombHandler.GetBombCount() > 0)
                {
                    GravityBomb randomBomb = bombHandler.GetRandomBomb();
                    if(randomBomb != null)
                    {
                        elementList.Add(randomBomb);
                    }
                }
            }

            if (elementList.Count <= 0)
            {
                elementList = GravityHintUtils.GetBiggestGroupedElements();
            }

            SimulationPathSearch pathSearch = new SimulationPathSearch(elementList);

            GravityTouchElement lastElement = GetBestLastElement(elementList);
            List<GravityTouchElement> sortedList = pathSearch.SortForLongestPath(lastElement);

            pathSearch.Clean();

            return sortedList;
        }

        /// <summary>
        /// Returns null for no elements. With fewer than three, the first element is used;
        /// otherwise the edge-most one.
        /// </summary>
        public GravityTouchElement GetBestLastElement(List<GravityTouchElement> elementList)
        {
            if (elementList == null || elementList.Count == 0)
            {
                return null;
            }

            if (elementList.Count < 3)
            {
                return elementList[0];
            }

            return SimulationUtils.GetEdgeMostElement(elementList);
        }
    }
}
