/*
 * Scores candidate moves for the collect-cubes objective so the goal-oriented ability can pick the
 * highest. The target colors are the tile types whose objective counters are not yet complete. A
 * touched group scores by whether its tiles are a target color, with a bonus for groups of more
 * than four elements. A lone bomb is scored by the tiles and blockers its blast reaches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GravityPlayerSimulation
{
    public class SimulateCollectCubes : SimulateObjective
    {
        public void Setup()
        {
            Debug.Log("USING SimulateCollectCubes");
        }

        public ObjectiveType GetObjective()
        {
            return ObjectiveType.COLLECT_CUBES;
        }

        /// <summary>
        /// Empty or null input scores 0, and a single bomb element is scored by its blast.
        /// Otherwise, five tiles of a target color give 5 × 4 + 2 = 22, and three tiles of another
        /// color give 3.
        /// </summary>
        public int GetScore(List<GravityTouchElement> elements)
        {
            if (elements == null || elements.Count <= 0)
            {
                return 0;
            }
            
            if (elements.Count == 1)
            {
                GravityTouchElement element = elements[0];
                if (element.IsBomb())
                {
                    GravityBomb bomb = element.gameObject.GetComponent<GravityBomb>();
                    return GetScore(bomb);
                }
            }

            int score = 0;
            List<TileType> targetTypes = GetTargetTypes();

            score += GetScoreTouchedElements(elements, targetTypes);

            if (elements.Count > 4)
            {
                score += 2;
            }

            return score;
        }

        /// <summary>
        /// Starts from SCORE_BOMB_EXPLODED (3), then adds 3 for each reached tile of a target
        /// color, 1 for any other tile, and 2 for each blocker hit. Tiles count only while target
        /// colors remain; for example, 4 target tiles, 2 others and 1 blocker give 3 + 12 + 2 + 2 =
        /// 19.
        /// </summary>
        public int GetScore(GravityBomb bomb)
        {
            if (bomb == null)
            {
                return 0;
            }
            int score = 0;

            List<TileType> targetTypes = GetTargetTypes();

            TileType centerType = bomb.GravityTileType;

            List<Collider2D> targetColliders = new List<Collider2D>();
            List<Collider2D> blockerColliders = new List<Collider2D>();

            targetColliders.AddRange(bomb.GetAllConnectedColliders(bomb.GravityBombType));
            blockerColliders.AddRange(bomb.GetHitBlockers(bomb.GravityBombType));
            
            score += SimulationConstants.SCORE_BOMB_EXPLODED;

            if (targetTypes != null && targetTypes.Count > 0)
            {
                for (int i = 0; i < targetColliders.Count; ++i)
                {
                    GravityTile tile = targetColliders[i].gameObject.GetComponent<GravityTile>();

                    if (tile != null)
                    {
                        if (targetTypes.Contains(tile.GravityTileType))
                        {
                            score += SimulationConstants.SCORE_ELEMENT * 3;
                        }
                        else
                        {
                            score += SimulationConstants.SCORE_ELEMENT * 1;
                        }
                    }                    
                }  
            }

            score += 2 * (blockerColliders.Count);

            return score;
        }
        
        /// <summary>
        /// Empty when there is no collect-cubes objective or it is already finished, which makes
        /// every tile score as a non-target.
        /// </summary>
        private List<TileType> GetTargetTypes()
        {
            List<TileType> targetTypes = new List<TileType>();
            GravityObjective objective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.COLLECT_CUBES);
            if (objective == null || objective.Finished)
                return targetTypes;
            Dictionary<TileType, TileCounter> counters = objective.GetTileCounters();
            foreach (TileType type in counters.Keys)
            {
                if (!counters[type].IsComplete())
                {
                    targetTypes.Add(type);
                }
            }

            return targetTypes;
        }

        private int GetScoreTouchedElements(List<GravityTouchElement> touchedElements, List<TileType> goalTypes)
        {
            int score = 0;
            if (touchedElements == null)
            {
                return 0;
            }
            
            int count = touchedElements.Count;

            // With no target colors, every element earns SCORE_ELEMENT.
            if (goalTypes == null || goalTypes.Count <= 0)
            {
                return count * SimulationConstants.SCORE_ELEMENT;
            }

            // (NOTE) : all touchedElements will have same color in SimulationMove
            if (touchedElements.Count > 0 && goalTypes.Count > 0)
            {
                // Only the first element's color is checked, relying on all elements of a move
                // sharing one color. If it has no GravityTile, the score stays 0.
                GravityTile tile = touchedElements[0].gameObject.GetComponent<GravityTile>();
                if (tile != null)
                {
                    TileType type = tile.GravityTileType;
                    if (goalTypes.Contains(type))
                    {
                        score = count * 4;
                    }
                    else
                    {
                        score = count * 1;
                    }
                }
            }

            return score;
        }
    }

}
