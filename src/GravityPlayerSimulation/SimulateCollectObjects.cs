/*
 * Scores a candidate move for the collect-objects goal, giving more points to cubes and blockers
 * that lie near or below a collectible. The list overload sends a single bomb to the bomb
 * overload. Otherwise it refreshes the cached collectible positions, scores each cube, then adds a
 * score for every blocker the move would hit. Both GetScore overloads call ResetCollectibleData
 * before any position test. CheckWithinRangeX, CheckUnderCollectible, GetElementScore and
 * GetBlockerScore all read the cached collectiblePositions and hasCollectibles fields, so they
 * would otherwise see stale or unset data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{

    public class SimulateCollectObjects : SimulateObjective
    {

        /// <summary>
        /// Filled only by ResetCollectibleData and read by both range checks. hasCollectibles is
        /// true when the list has at least one entry.
        /// </summary>
        List<Vector3> collectiblePositions;
        bool hasCollectibles;

        public SimulateCollectObjects()
        {
        }
        
        public void Setup()
        {
        }

        public ObjectiveType GetObjective()
        {
            return ObjectiveType.COLLECT_OBJECTS;
        }

        public int GetScore(List<GravityTouchElement> elements)
        {
            // A basic score for destroyed cell and hit blockers
            
            if (elements == null || elements.Count <= 0)
            {
                return 0;
            }

            // A move made of one bomb is scored entirely by the bomb overload, which refreshes the
            // collectible cache itself.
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

            // Refreshed before any cube or blocker is scored, so the range checks below see the
            // current collectibles.
            ResetCollectibleData();

            // Min score is just a simple move 
            int score = elements.Count * GravityConstants.SCORE_DESTROY_CUBE;
            if (hasCollectibles)
            {
                score = 0;
                for (int i = 0; i < elements.Count; i++)
                {
                    GameObject gameObj = elements[i].gameObject;
                    score += GetElementScore(gameObj);
                }
            }

            // The blocker handler reports the colliders this group would hit. Colliders without a
            // GravityBlocker component add nothing.
            List<Collider2D> blockers = GamePlayManager.Instance.GetBlockerHandler().GetHitBlockers(elements);
            for (int i = 0; i < blockers.Count; i++)
            {
                GravityBlocker blocker = blockers[i].gameObject.GetComponent<GravityBlocker>();
                if (blocker != null)
                {
                    score += GetBlockerScore(blocker);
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

            ResetCollectibleData();

            List<Collider2D> elements = new List<Collider2D>();
            List<Collider2D> blockers = new List<Collider2D>();

            elements.AddRange(bomb.GetAllConnectedColliders(bomb.GravityBombType));
            blockers.AddRange(bomb.GetHitBlockers(bomb.GravityBombType));

            int countBlockersDestroyed = 0;
            // The bomb score starts from the activation bonus. Only the bomb's hit list is scored
            // here, not the connected colliders gathered into elements.
            int score = GravityConstants.SCORE_BOMB_ACTIVATE;
            
            for (int i = 0; i < blockers.Count; i++)
            {
                GameObject gameObj = blockers[i].gameObject;
                GravityBlocker blocker = gameObj.GetComponent<GravityBlocker>();
                // Hit-list entries that have no GravityBlocker, or whose blocker is already
                // destroyed, are scored like cubes by their position. Live blockers get the
                // blocker score.
                if (blocker == null || blocker.Destroyed)
                {
                    score += GetElementScore(gameObj);
                    continue;
                }
                else
                {
                    score += GetBlockerScore(blocker);
                }
                    
            }
            
            return score;
        }

        /// <summary>
        /// If the handler returns an empty list, hasCollectibles is false and both range checks
        /// return false for every object.
        /// </summary>
        public void ResetCollectibleData()
        {
            collectiblePositions = GamePlayManager.Instance.GetCollectibleHandler().GetCollectiblesPositions();
            hasCollectibles = (collectiblePositions.Count > 0);
        }

        public bool CheckWithinRangeX(GameObject gObj)
        {
            // Check if a cube is within range of a collectible
                
            if (gObj == null)
            {
                return false;
            }

            if (hasCollectibles)
            {
                float posX = gObj.transform.position.x;
                // A gap of up to one unit on either side counts. Example: a cube at x 2.5 and a
                // collectible at x 3.4 give a gap of 0.9, which is in range; at x 4.0 the gap is
                // 1.5, which is not. The first matching collectible ends the search.
                float maxXgap = 1f;
                for (int i = 0; i < collectiblePositions.Count; i++)
                {
                    float xGap = Mathf.Abs(posX - collectiblePositions[i].x);
                    if (xGap <= maxXgap)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CheckUnderCollectible(GameObject gObj)
        {
            // Check if a cube is under a collectible
            if (gObj == null)
            {
                return false;
            }

            if (hasCollectibles)
            {
                // True when the object is lower than any collectible, whatever its x.
                // GetElementScore combines this with the x test.
                float posY = gObj.transform.position.y;
                for (int i = 0; i < collectiblePositions.Count; i++)
                {
                    if (posY < collectiblePositions[i].y)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int GetElementScore(GameObject elementObj)
        {
            // Calculate element score dependant on collectible position

            int score = 0;
            // Three tiers: in x range and below a collectible gives the path score; in x range but
            // not below gives the near score; outside x range gives the basic score, even if the
            // cube is below.
            if (CheckWithinRangeX(elementObj))
            {
                if (CheckUnderCollectible(elementObj))
                {
                    score += GravityConstants.SCORE_DESTROY_CUBE_COLLECTIBLE_PATH;
                }
                else
                {
                    score += GravityConstants.SCORE_DESTROY_CUBE_NEAR_COLLECTIBLE;
                }
            }
            else
            {
                score += GravityConstants.SCORE_DESTROY_CUBE;           // Basic destroy score
            }

            return score;
        }

        public int GetBlockerScore(GravityBlocker blocker)
        {
            // Calculate blocker score dependant on collectible position

            int score = 0;
            bool scorePriority = false;

            // Blockers that are not destroyable score 0.
            if (blocker.destroyable)
            {
                if (hasCollectibles)
                {
                    // Either test alone is enough for the collectible score. In both branches the
                    // destroyed bonus is added when HitPoints is 1, i.e. when this hit is counted
                    // as finishing the blocker.
                    if ((CheckUnderCollectible(blocker.gameObject) || CheckWithinRangeX(blocker.gameObject)))
                    {
                        score += GravityConstants.SCORE_HIT_BLOCKER_COLLECTIBLE;
                        if (blocker.HitPoints == 1)
                        {
                            score += GravityConstants.SCORE_HIT_DESTROYED_BLOCKER;
                        }
                        scorePriority = true;
                    }
                }

                // Used when there are no collectibles or the blocker is not near one.
                if (!scorePriority)
                {
                    score += GravityConstants.SCORE_HIT_BLOCKER;
                    if (blocker.HitPoints == 1)
                    {
                        score += GravityConstants.SCORE_HIT_DESTROYED_BLOCKER;
                    }
                }
            }

            return score;
        }
    }
}
