/*
 * Scores a candidate move for the destroy-blocker goal: a flat amount per cube, plus a bonus for
 * each destroyable blocker hit and an extra bonus when that hit finishes the blocker. A move made
 * of one bomb goes to the bomb overload. That overload counts the colliders and blockers the bomb
 * itself reports for its bomb type. The class keeps no state; both overloads read live game state
 * through GamePlayManager or the bomb.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{

    public class SimulateDestroyObstacles : SimulateObjective
    {

        public SimulateDestroyObstacles()
        {
        }
        
        public void Setup()
        {
        }

        public ObjectiveType GetObjective()
        {
            return ObjectiveType.DESTROY_BLOCKER;
        }

        public int GetScore(List<GravityTouchElement> elements)
        {
            
            // A basic score for destroyed cell and hit blockers
            
            if (elements == null || elements.Count <= 0)
            {
                return 0;
            }

            // A single bomb is scored as a bomb activation rather than as one cube.
            if (elements.Count == 1)
            {
                GravityTouchElement single = elements[0];
                if (single.IsBomb())
                {
                    GravityBomb bomb = single.gameObject.GetComponent<GravityBomb>();
                    int bombScore = GetScore(bomb);
                    return bombScore;
                }
            }

            // Example: 5 cubes hitting one destroyable blocker with HitPoints 1 give 5 ×
            // SCORE_DESTROY_CUBE + SCORE_HIT_BLOCKER + SCORE_HIT_DESTROYED_BLOCKER.
            int score = elements.Count * GravityConstants.SCORE_DESTROY_CUBE;

            List<Collider2D> blockers = GamePlayManager.Instance.GetBlockerHandler().GetHitBlockers(elements);
            for (int i = 0; i < blockers.Count; i++)
            {
                GravityBlocker blocker = blockers[i].gameObject.GetComponent<GravityBlocker>();
                if (blocker != null)
                {
                    // Blockers that are not destroyable, and colliders without a GravityBlocker,
                    // add nothing.
                    if (blocker.destroyable)
                    {
                        score += GravityConstants.SCORE_HIT_BLOCKER;
                        if (blocker.HitPoints == 1 && blocker.destroyable)
                        {
                            score += GravityConstants.SCORE_HIT_DESTROYED_BLOCKER;
                        }
                    }
                    
                }
            }
            
            return score;
        }

        public int GetScore(GravityBomb bomb)
        {
            if (bomb == null)
            {
                return 0;
            }

            List<Collider2D> elements = new List<Collider2D>();
            List<Collider2D> blockers = new List<Collider2D>();
            
            elements.AddRange(bomb.GetAllConnectedColliders(bomb.GravityBombType));
            blockers.AddRange(bomb.GetHitBlockers(bomb.GravityBombType));

            int countBlockersDestroyed = 0;
            int countBlockersWith2Life = 0;
            
            for (int i = 0; i < blockers.Count; i++)
            {
                GravityBlocker blocker = blockers[i].gameObject.GetComponent<GravityBlocker>();
                // Colliders without a GravityBlocker and blockers already destroyed are not
                // counted.
                if (blocker == null || blocker.Destroyed)
                {
                    continue;
                }
                else
                {
                    if (blocker.destroyable)
                    {
                        countBlockersDestroyed++;
                        // countBlockersWith2Life counts blockers at HitPoints 1, which this bomb
                        // hit would finish; each one earns the destroyed bonus.
                        if (blocker.HitPoints == 1)
                        {
                            countBlockersWith2Life++;
                        }
                    }
                    
                }
                    
            }
            
            // We want to simulate whether there are destroyable blockers hit (e.g. search all blockers to find if 
            // atleast one destroyable blocker is in the bomb range, 
            // search for a 2-life destroyable blocker to get the higher score 

            int score = GravityConstants.SCORE_BOMB_ACTIVATE;
            // Example: 6 connected colliders and 2 live destroyable blockers, one of them at
            // HitPoints 1, give SCORE_BOMB_ACTIVATE + 6 × SCORE_DESTROY_CUBE + 2 ×
            // SCORE_HIT_BLOCKER + 1 × SCORE_HIT_DESTROYED_BLOCKER.
            score += elements.Count * GravityConstants.SCORE_DESTROY_CUBE;
            score += countBlockersDestroyed * GravityConstants.SCORE_HIT_BLOCKER;
            score += countBlockersWith2Life * GravityConstants.SCORE_HIT_DESTROYED_BLOCKER;
            
            return score;
        }
    }
}
