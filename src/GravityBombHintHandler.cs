/*
 * Highlights what a touched gravity bomb would affect. SetHintRequired stores the bomb and raises
 * a flag, and the next Update that runs with no active booster calls ProcessHint once. ProcessHint
 * clears the previous hints and collects the tiles and blockers among the bomb's connected
 * colliders. It then drops obstacle-attached tiles and impurity blockers that have no partner in
 * the other group, plays touch animations on the tiles and a highlight clip on the blockers, and
 * stops or pauses the other hint handlers. The two hint lists are the shared state, and ClearHints
 * and ClearHintsForBomb rewind their animations and empty them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityBombHintHandler
{
    /// <summary>
    /// Clip played on each hinted blocker; ClearHints rewinds this same clip to time zero.
    /// </summary>
    private const string HIGHLIGHT_OBSTACLE_ANIM = "HighlightByBombAnim";

    /// <summary>
    /// Set by SetHintRequired and reset at the start of ProcessHint, so each touch produces at most
    /// one hint pass.
    /// </summary>
    private bool hintRequired;
    private GravityBomb hintBomb;
    /// <summary>
    /// Tiles currently playing the touch hint; CheckHintActive reads its count and ClearHints
    /// empties it.
    /// </summary>
    private List<GravityTouchElement> hintCubeList = new List<GravityTouchElement>();
    private List<GravityBlocker> hintBLockerList = new List<GravityBlocker>();

    public GravityBombHintHandler()
    {
        this.hintRequired = false;
        this.hintBomb = null;
        this.hintCubeList.Clear();
        this.hintBLockerList.Clear();
    }

    public void Update(GravityBombHandler bombHandler)
    {
        // While a booster is active the flag stays set, so the hint runs on a later frame once the
        // booster is gone.
        if (this.hintRequired && !GravityBoosterHandler.Instance.HasActiveBooster)
        {
            ProcessHint(bombHandler);
        }
    }

    private void ProcessHint(GravityBombHandler bombHandler)
    {
        // Reset first so that even the early return below stops ProcessHint from running again
        // every frame.
        this.hintRequired = false;
        //  this will make the hint shows only on the last one.
        if (this.hintBomb == null || !this.hintBomb.gameObject.activeSelf || this.hintBomb.IsTriggered)
        {
            this.hintBomb = null;
            return;
        }

        // Earlier highlights are stopped and the lists emptied before new entries are appended,
        // since the lists are only ever added to here.
        this.ClearHints();

        //  instead retrieving data from bomb again lets search by using the current colliders inside that bomb.
        Collider2D[] hitColliders = null;
        BombType bombType = this.hintBomb.GravityBombType;
        TileType tileType = this.hintBomb.GravityTileType;

        List<Collider2D> finalColliders = new List<Collider2D>();

        // Only connected colliders feed the hint; a null result leaves the list empty and nothing
        // gets highlighted.
        Collider2D[] allConnectedElements = this.hintBomb.GetAllConnectedColliders(bombType);
        if (allConnectedElements != null)
        {
            finalColliders.AddRange(allConnectedElements);
        }

        Collider2D[] touchedBlockers = this.hintBomb.GetHitBlockers(bombType);

        hitColliders = finalColliders.ToArray();

        // Obstacle-attached tiles and impurity blockers are tracked separately so they can be
        // paired with each other further down.
        List<GravityTile> statusCubeList = new List<GravityTile>();
        List<GravityBlocker> statusBlockerList = new List<GravityBlocker>();

        if (hitColliders != null)
        {
            for (int i = 0; i < hitColliders.Length; i++)
            {
                Collider2D hitCollider = hitColliders[i];
                //  skip as the bomb shouldn't be a hint element
                if (hitCollider.gameObject == this.hintBomb.gameObject || hitCollider.gameObject == null)
                {
                    continue;
                }

                // Contains matches any tag that includes this text, not only an exact tag.
                if (hitCollider.tag.Contains("GravityElement"))
                {
                    // A collider with a GravityTile becomes a hinted tile; otherwise a
                    // GravityBlocker on it becomes a hinted blocker.
                    GravityTile element = hitCollider.GetComponent<GravityTile>();
                    if (element != null)
                    {
                        this.hintCubeList.Add(element);
                        if (element.IsAttachedToObstacle())
                        {
                            statusCubeList.Add(element);
                        }
                    }
                    else
                    {
                        GravityBlocker blocker = hitCollider.GetComponent<GravityBlocker>();
                        if (blocker != null)
                        {
                            this.hintBLockerList.Add(blocker);
                            if (blocker.IsImpurity)
                            {
                                statusBlockerList.Add(blocker);
                            }
                        }
                    }
                }
            }
        }

        // When only one kind of status item exists, none of them has a partner, so each is removed
        // from its hint list and the pairing below is skipped. Example: two obstacle-attached
        // tiles and no impurity blockers removes both tiles from hintCubeList.
        if (statusCubeList.Count > 0 || statusBlockerList.Count > 0)
        {
            bool removable = true;
            if (statusCubeList.Count == 0)
            {
                for (int i = 0; i < statusBlockerList.Count; i++)
                {
                    this.hintBLockerList.Remove(statusBlockerList[i]);
                    removable = false;
                }
            }
            else if (statusBlockerList.Count == 0)
            {
                for (int i = 0; i < statusCubeList.Count; i++)
                {
                    this.hintCubeList.Remove(statusCubeList[i]);
                    removable = false;
                }
            }

            // With both kinds present, the longer list is walked from its end and entries whose
            // attached partner is absent from the other list are removed from the hints. Here
            // cubeCount holds the status blocker count and blockerCount the status tile count; on
            // a tie the tile list is walked.
            if (removable)
            {
                int cubeCount = statusBlockerList.Count;
                int blockerCount = statusCubeList.Count;
                if (cubeCount > blockerCount)
                {
                    for (int i = (cubeCount - 1); i >= 0; i--)
                    {
                        // The blocker's attached object is cast straight to GravityTile so it can
                        // be looked up in statusCubeList.
                        GravityTile attachedCube = (GravityTile)statusBlockerList[i].GetAttachedObject();
                        if(!statusCubeList.Contains(attachedCube))
                        {
                            this.hintBLockerList.Remove(statusBlockerList[i]);
                        }
                    }
                }
                else
                {
                    for (int i = (blockerCount - 1); i >= 0; i--)
                    {
                        // The tile's attached object is read through its GravityBlocker component
                        // to match against statusBlockerList.
                        GravityBlocker attachedBlocker = statusCubeList[i].GetAttachedObject().GetComponent<GravityBlocker>();
                        if (!statusBlockerList.Contains(attachedBlocker))
                        {
                            this.hintCubeList.Remove(statusCubeList[i]);
                        }
                    }
                }
            }
        }

        // Showing tile hints stops the user hint timer and the collectible hint so they do not
        // play alongside the bomb hint.
        if (this.hintCubeList.Count > 0)
        {
            //  disable any type of hint from user input
            GamePlayManager.Instance.GetHintHandler().ForceStopHintTimer();
            GamePlayManager.Instance.GetCollectibleHintHandler().Stop();
            foreach (GravityTouchElement element in this.hintCubeList)
            {
                element.PlayTouchHintAnimation();
            }
        }

        if (this.hintBLockerList.Count > 0)
        {
            //  pause obstacle hint timer
            GamePlayManager.Instance.GetObstacleHintHandler().Pause();
            foreach (GravityBlocker blocker in this.hintBLockerList)
            {
                // Blockers already destroyed or without a legacy Animation component are left
                // alone.
                if (!blocker.Destroyed && blocker.gameObject.animation != null)
                {
                    blocker.gameObject.animation.Play(GravityBombHintHandler.HIGHLIGHT_OBSTACLE_ANIM);
                }
            }
        }
    }

    /// <summary>
    /// A null or already triggered bomb cancels any pending hint; otherwise the bomb waits for the
    /// next Update to be processed.
    /// </summary>
    public void SetHintRequired(GravityBomb touchedBomb)
    {
        if (touchedBomb == null || touchedBomb.IsTriggered)
        {
            this.hintRequired = false;
            hintBomb = null;
        }
        else
        {
            this.hintBomb = touchedBomb;
            this.hintRequired = true;
        }
    }

    public bool CheckHintActive()
    {
        // True when either list holds an entry; the null checks let this run on any state.
        bool hasCubeHinted = (this.hintCubeList != null && this.hintCubeList.Count > 0);
        bool hasBlockerHinted = (this.hintBLockerList != null && this.hintBLockerList.Count > 0);
        return (hasCubeHinted || hasBlockerHinted);
    }

    public void ClearHintsForBomb(GravityBomb focusedBomb)
    {
        // Only the bomb currently being hinted can clear the hint, so a call for another bomb
        // leaves it in place.
        if (this.hintBomb != focusedBomb)
        {
            return;
        }
        this.ClearHints();
        this.hintBomb = null;
    }

    public void ClearHints()
    {
        // With both lists empty this returns early and hintRequired is left as it is.
        if (!CheckHintActive())
        {
            return;
        }

        foreach (GravityTouchElement element in this.hintCubeList)
        {
            // Tiles that are gone, destroyed or inactive are skipped but are still removed from
            // the list by the Clear below.
            if (element == null || element.Destroyed || !element.gameObject.activeSelf)
            {
                continue;
            }
            element.StopTouchHintAnimation();
        }

        foreach (GravityBlocker blocker in this.hintBLockerList)
        {
            if (blocker == null || blocker.Destroyed)
            {
                continue;
            }
            if (blocker.gameObject.animation != null)
            {
                // Setting time to zero and sampling before Stop applies the clip's first frame, so
                // the blocker goes back to its starting pose instead of freezing mid-highlight.
                blocker.gameObject.animation[GravityBombHintHandler.HIGHLIGHT_OBSTACLE_ANIM].time = 0;
                blocker.gameObject.animation.Sample();
                blocker.gameObject.animation.Stop();
            }
        }

        this.hintCubeList.Clear();
        this.hintBLockerList.Clear();
        // Clearing also cancels any pending hint request.
        this.hintRequired = false;
    }
}
