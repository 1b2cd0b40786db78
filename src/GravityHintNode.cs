/*
 * Wraps one touchable element as a node in an adjacency graph that hint code uses to find groups
 * of same-type elements. Callers key nodes by integer ID in a dictionary. AddAdjacent and
 * QuickAddAdjacent link two nodes whose centres lie within their summed connect radii, and every
 * link is stored on both nodes. isBlocked marks tiles attached to an obstacle, which group checks
 * elsewhere exclude, and Destroy drops the node's links and element.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityHintNode
{
    public GravityTouchElement element;
    public int nodeID;
    /// <summary>
    /// Starts at -1 and is not changed anywhere in this class.
    /// </summary>
    public int groupID;
    /// <summary>
    /// Holds node IDs, not node references; they are resolved through the caller's ID dictionary.
    /// </summary>
    public List<int> adjacentNodes;
    public bool isBlocked;  //  if node is attached to obstacle

    public GravityHintNode(int newID, GravityTouchElement newElement)
    {
        this.nodeID = newID;
        this.element = newElement;
        groupID = -1;
        adjacentNodes = new List<int>();

        // Only GravityTile elements can be blocked; every other element type counts as free.
        GravityTile tile = newElement.GetComponent<GravityTile>();
        if (tile != null)
        {
            this.isBlocked = tile.IsAttachedToObstacle();
        }
        else
        {
            this.isBlocked = false;
        }
    }

    //  make an adjacency by testing range and blockers
    public bool AddAdjacent(GravityHintNode otherNode)
    {
        // An existing link in either direction returns false, so true means a new link was made
        // and callers can count links.
        bool checkAdjacented = GravityHintNode.CheckNodesAdjacent(this, otherNode);
        if(checkAdjacented)
        {
            return false;
        }


        // Example: radii 0.5 and 0.5 give a reach of 0.999999, so centres exactly 1.0 apart are
        // not linked but centres 0.99 apart are.
        float checkDistance = this.element.ConnectRadius + otherNode.element.ConnectRadius;
        checkDistance *= GravityHintUtils.HINT_DISTANCE_PRECISION;  // allow a change due to calculation errors.
        float touchedDistance = Vector2.Distance(this.element.transform.position, otherNode.element.transform.position);
        // A linecast that crosses a non-impurity blocker between the two centres prevents the link
        // even when the elements are in range.
        bool isBlocked = GravityHintUtils.IsBlockedByBlocker(this.element.transform.position, otherNode.element.transform.position);

        if (touchedDistance <= checkDistance && !isBlocked)
        {
            SetAsAdjacent(this, otherNode);
            return true;
        }
        return false;
    }

    //  make an adjacency with only distance detection, no blocker check
    public bool QuickAddAdjacent(GravityHintNode otherNode)
    {
        // Same rule as AddAdjacent: an existing link returns false without measuring again.
        bool checkAdjacented = GravityHintNode.CheckNodesAdjacent(this, otherNode);
        if (checkAdjacented)
        {
            return false;
        }

        float checkDistance = this.element.ConnectRadius + otherNode.element.ConnectRadius;
        checkDistance *= GravityHintUtils.HINT_DISTANCE_PRECISION; ;  // allow a change due to calculation errors.

        float touchedDistance = Vector2.Distance(this.element.transform.position, otherNode.element.transform.position);
        if (touchedDistance <= checkDistance)
        {
            SetAsAdjacent(this, otherNode);
            return true;
        }
        return false;
    }

    public static bool CheckNodesAdjacent(GravityHintNode node1, GravityHintNode node2)
    {
        // Both lists are checked, so a link recorded on only one side still counts.
        bool firstNodeContains = node1.adjacentNodes.Contains(node2.nodeID);
        bool secondNodeContains = node2.adjacentNodes.Contains(node1.nodeID);
        return (firstNodeContains || secondNodeContains);
    }

    /// <summary>
    /// Each ID is added only when it is missing, which keeps the lists free of duplicates so
    /// count-based checks such as HasMultipleAdjacents stay correct.
    /// </summary>
    public static void SetAsAdjacent(GravityHintNode node1, GravityHintNode node2)
    {
        if (!node1.adjacentNodes.Contains(node2.nodeID))
        {
            node1.adjacentNodes.Add(node2.nodeID);
        }
        if (!node2.adjacentNodes.Contains(node1.nodeID))
        {
            node2.adjacentNodes.Add(node1.nodeID);
        }
    }

    public bool CheckAdjacent(int otherNodeID)
    {
        return adjacentNodes.Contains(otherNodeID);
    }

    public bool HasAdjacents()
    {
        return (adjacentNodes.Count > 0);
    }

    public bool HasMultipleAdjacents()
    {
        return (adjacentNodes.Count > 1);
    }

    public float GetPositionY()
    {
        return this.element.transform.position.y;
    }

    public float GetPositionX()
    {
        return this.element.transform.position.x;
    }

    /// <summary>
    /// Returns the ID of the nearest linked node that is not in exceptionIDs and exists in
    /// hintNodes, or -1 when none qualifies. Distance here is Vector3, so z counts, unlike the
    /// Vector2 range checks.
    /// </summary>
    public int GetClosestAdjacent(Dictionary<int, GravityHintNode> hintNodes, List<int> exceptionIDs)
    {
        Vector3 currentPos = this.element.transform.position;
        int returnID = -1;
        float minDistance = 999999;
        for (int i = 0; i < this.adjacentNodes.Count; i++)
        {
            int adjacentID = this.adjacentNodes[i];
            if (exceptionIDs.Contains(adjacentID))
            {
                continue;
            }
            if (!hintNodes.ContainsKey(adjacentID))
            {
                continue;
            }
            GravityHintNode adjacentNode = hintNodes[adjacentID];
            Vector3 adjacentPos = adjacentNode.element.transform.position;

            float distance = Vector3.Distance(adjacentPos, this.element.transform.position);
            if (distance < minDistance)
            {
                returnID = adjacentID;
                minDistance = distance;
            }
        }

        return returnID;
    }

    /// <summary>
    /// After this the node is unusable: adjacentNodes and element are null, so any later call that
    /// reads them throws.
    /// </summary>
    public void Destroy()
    {
        adjacentNodes.Clear();
        adjacentNodes = null;
        element = null;
    }
}
