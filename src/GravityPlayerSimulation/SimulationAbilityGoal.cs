/*
 * Chooses the move with the highest objective score. On first use, Initialize picks a scorer for
 * the current objective type, falling back to the high-score scorer. GetBestMove gathers both
 * normal and bomb moves, scores each, and keeps the best. Analyze then orders the best move's
 * elements into the longest path ending at one of the outermost elements, preferring the one
 * nearest blockers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    public class SimulationAbilityGoal : SimulationAbility
    {
        private SimulateObjective objectiveScorer;
        /// <summary>
        /// Set on the first Initialize call, so the scorer stays fixed for this instance even if
        /// the current objective type changes later.
        /// </summary>
        private bool initializeDone;

        public SimulationAbilityType GetAbilityType()
        {
            return SimulationAbilityType.GOAL_ORIENTED;
        }

        public List<GravityTouchElement> Analyze()
        {
            List<GravityTouchElement> elementList = new List<GravityTouchElement>();

            SimulationMove bestMove = GetBestMove();
            
            if(bestMove != null && bestMove.Elements != null && bestMove.Elements.Count > 0)
            {
                elementList.AddRange(bestMove.Elements);
            }

            SimulationPathSearch pathSearch = new SimulationPathSearch(elementList);

            // When no move was found, the list is empty and the path search runs on nothing.
            List<GravityTouchElement> outerMostElements = pathSearch.GetOutermostElements();

            GravityTouchElement lastElement = GetBestLastElement(outerMostElements);
            List<GravityTouchElement> sortedList = pathSearch.SortForLongestPath(lastElement);

            pathSearch.Clean();

            return sortedList;
        }

        /// <summary>
        /// Null for no elements. Fewer than three takes the first; otherwise the element nearest
        /// blockers.
        /// </summary>
        public GravityTouchElement GetBestLastElement(List<GravityTouchElement> elementList)
        {
            if (elementList == null || elementList.Count == 0)
            {
                return null;
            }

            if(elementList.Count < 3)
            {
                return elementList[0];
            }

            return SimulationUtils.GetElementNearestBlockers(elementList);
        }

        public void Initialize()
        {
            if (initializeDone)
                return;
            
            initializeDone = true;
            
            ObjectiveType objective = GameRules.Instance.GetObjectives().GetCurrentObjectiveType();
            
            if(objective == ObjectiveType.DESTROY_BLOCKER)
            {
                SimulateDestroyObstacles simulator = new SimulateDestroyObstacles();
                objectiveScorer = simulator;
            }
            else if(objective == ObjectiveType.COLLECT_CUBES)
            {
                SimulateCollectCubes simulator = new SimulateCollectCubes();
                objectiveScorer = simulator;
            }
            else if (objective == ObjectiveType.COLLECT_OBJECTS)
            {
                SimulateCollectObjects simulator = new SimulateCollectObjects();
                objectiveScorer = simulator;
            }
            else
            {
                SimulateHighScore simulator = new SimulateHighScore();
                objectiveScorer = simulator;
            }
        }

        public SimulationMove GetBestMove()
        {
            Initialize();

            List<SimulationMove> possibleMoves = new List<SimulationMove>();
            List<SimulationMove> normalMoves = SimulationUtils.GetPossibleMoves();
            if (normalMoves != null)
            {
                possibleMoves.AddRange(normalMoves);
            }

            List<SimulationMove> bombMoves = SimulationUtils.GetPossibleBombMoves();
            if (bombMoves != null)
            {
                possibleMoves.AddRange(bombMoves);
            }

            // A score must strictly beat the running maximum, so ties keep the earliest move, and
            // when every score is 0 the first move is returned. For example, scores [3, 7, 7] pick
            // index 1.
            int maxScore = 0;
            int maxIndex = 0;
            for (int i = 0; i < possibleMoves.Count; ++i)
            {
                SimulationMove curMove = possibleMoves[i];
                int score = objectiveScorer.GetScore(curMove.Elements);
                if (curMove.IsBombPossible())
                {
                    // Moves with five or more elements get a 2-point bonus on top of the scorer's
                    // value.
                    score += 2;
                }
                // The score is stored on every move, not only on the winner.
                curMove.Score = score;
                if(score > maxScore)
                {
                    maxScore = score;
                    maxIndex = i;
                }
            }

            // Null only when no move exists at all.
            if(possibleMoves.Count > 0 && maxIndex >= 0 && maxIndex < possibleMoves.Count)
            {
                return possibleMoves[maxIndex];
            }
            
            Debug.Log("No Move available");
            return null;
        }
    }
}
