/*
 * Static helpers that the simulation uses to list and order candidate moves. GetPossibleMoves
 * splits each tile type's elements into connected groups through CreateHintNodes and
 * CreateElementGroups. GetPossibleBombMoves wraps each touchable bomb as a one-element move. The
 * other helpers pick a starting element (nearest blockers, edge-most) or order a group into a
 * chain (DumbSortElements with GetCornerHintNodes). Hint node ids are list indices 0..n-1 from
 * CreateHintNodes, and several methods index both the node map and the element list by those ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationUtils
    {

        public SimulationUtils()
        {
        }

        public static List<SimulationMove> GetPossibleMoves()
        {
            List<SimulationMove> list = new List<SimulationMove>();

            // Every index below GetMaxData() is cast to a TileType and queried.
            int tilesTypeCount = TileDataHandler.Instance.GetMaxData();
            
            for (int i = 0; i < tilesTypeCount; i++)
            {
                TileType tileType = (TileType)i;
                
                List<GravityTouchElement> elementsOfType = GamePlayManager.Instance.GetAllGravityElementsOfType(tileType);
                // Types with fewer elements than the minimum are skipped before any graph is
                // built.
                if (elementsOfType.Count < GravityConstants.SIMULATION_MIN_ELEMENTS_TO_TOUCH)
                {
                    continue;
                }
                
                Dictionary<int, GravityHintNode> hintNodes = SimulationUtils.CreateHintNodes(elementsOfType);
                // Each group is a connected set of node ids; groups below the minimum size are
                // already dropped inside CreateElementGroups.
                List<List<int>> elementGroups = SimulationUtils.CreateElementGroups(hintNodes);
                
                for (int j = 0; j < elementGroups.Count; j++)
                {
                    List<int> elementGroup = elementGroups[j];
                    List<GravityTouchElement> groupElements = new List<GravityTouchElement>();
                    
                    for (int k = 0; k < elementGroup.Count; k++)
                    {
                        int id = elementGroup[k];
                        groupElements.Add(hintNodes[id].element);
                    }
                    
                    if (groupElements.Count > 0)
                    {
                        SimulationMove move = new SimulationMove(groupElements);
                        list.Add(move); 
                    }
                }

                
            }
            
            return list;
        }

        public static List<SimulationMove> GetPossibleBombMoves()
        {
            List<SimulationMove> list = new List<SimulationMove>();
            
            GravityBombHandler bombHandler = GamePlayManager.Instance.GetBombHandler();
            // With no handler or no bombs, an empty list is returned.
            if (bombHandler != null && bombHandler.GetBombCount() > 0)
            {
                List<GravityBomb> bombs = bombHandler.GetAllBombs();
                for (int i = 0; i < bombs.Count; i++)
                {
                    GravityBomb bomb = bombs[i];

                    // Bombs that do not allow touch are left out.
                    if (bomb.AllowTouch)
                    {
                        List<GravityTouchElement> bombList = new List<GravityTouchElement>();
                        bombList.Add(bomb);
                        SimulationMove move = new SimulationMove(bombList);
                        list.Add(move);
                    }
                }
            }
            
            return list;
        }
        
        public static List<List<int>> CreateElementGroups(Dictionary<int, GravityHintNode> hintNodes)
        {
            List<List<int>> resultList = new List<List<int>>();
            
            foreach (int id in hintNodes.Keys)
            {
                
                // Don't put as a group if nodeID already was added to a group
                bool canGroup = false;
                for (int i = 0; i < resultList.Count; i++)
                {
                    List<int> groupList = resultList[i];
                    if (groupList.Contains(id))
                    {
                        canGroup = true;
                    }
                }

                if (canGroup)
                {
                    continue;
                }
                
                GravityHintNode node = hintNodes[id];

                // A node with no neighbours forms no group.
                if (!node.HasAdjacents())
                {
                    continue;
                }
                
                List<int> groupNodeID = new List<int>();
                List<int> processNodeID = new List<int>();
                
                groupNodeID.Add(id);
                processNodeID.Add(id);

                
                // The flood fill is capped at node count + 1 rounds; each continuing round adds at
                // least one new id, so the cap is enough to cover the whole group.
                int safety = hintNodes.Count;
                
                bool nodeProcessed = true;
                while (safety >= 0 && nodeProcessed)
                {
                    safety--;
                    int processCount = processNodeID.Count;
                    nodeProcessed = false;
                    List<int> newProcessList = new List<int>();
                    
                    for (int i = processCount - 1; i >= 0; i--)
                    {
                        // Process adjacent nodes
                        int processID = processNodeID[i];
                        // The frontier is consumed as it is processed, so the next round works
                        // only on ids found in this one.
                        processNodeID.RemoveAt(i);
                        GravityHintNode processNode = hintNodes[processID];
                        
                        for (int j = 0; j < processNode.adjacentNodes.Count; j++)
                        {
                            int adjacentID = processNode.adjacentNodes[j];
                            // groupNodeID doubles as the visited set. Example: for the chain 0-1-2
                            // starting at 0, round 1 adds 1, round 2 adds 2, and round 3 finds
                            // nothing and stops, giving [0,1,2].
                            if (!groupNodeID.Contains(adjacentID))
                            {
                                groupNodeID.Add(adjacentID);
                                nodeProcessed = true;
                                
                                if (!processNodeID.Contains(adjacentID))
                                {
                                    newProcessList.Add(adjacentID);
                                }
                            }
                        }

                    }

                    processNodeID = newProcessList;

                    if (processNodeID.Count <= 0)
                    {
                        nodeProcessed = false;
                    }

                }
                
                resultList.Add(groupNodeID);
                
            }

            // Keep only groups that are big enough to touch
            List<List<int>> sortedList = new List<List<int>>();
            
            for (int i = 0; i < resultList.Count; i++)
            {
                List<int> list = resultList[i];
                // Groups smaller than SIMULATION_MIN_ELEMENTS_TO_TOUCH are dropped.
                if (list.Count >= GravityConstants.SIMULATION_MIN_ELEMENTS_TO_TOUCH)
                {
                    sortedList.Add(list);
                }
            }
            
            return sortedList;
        }

        public static GravityTouchElement GetElementNearestBlockers(List<GravityTouchElement> elementList)
        {
            if (elementList == null || elementList.Count <= 0)
            {
                return null;
            }

            // Lists of three or fewer return their first element without any physics query.
            if (elementList.Count <= 3)
            {
                return elementList[0];
            }

            // The connect radius comes from the first element's tile type and is used for every
            // element in the list.
            TileData tileData = TileDataHandler.Instance.GetData(elementList[0].GravityTileType);
            float radius = tileData.ConnectRadius;
            
            List<int> processed = new List<int>();
            int lastScore = 0;
            GravityTouchElement result = null;
            
            for (int i = 0; i < elementList.Count; i++)
            {
                int score = 0;
                GravityTouchElement element = elementList[i];
                Vector3 pos = element.transform.position;
                
                // Colliders overlapping a circle around each element are checked. A destroyable
                // blocker at HitPoints 1 adds 3, any other destroyable blocker adds 2. Example:
                // one of each nearby gives 5.
                Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(pos.x, pos.y), radius);
                
                for (int j = 0; j < colliders.Length; j++)
                {
                    GravityBlocker blocker = colliders[j].gameObject.GetComponent<GravityBlocker>();
                    if (blocker != null && blocker.destroyable)
                    {
                        if (blocker.HitPoints == 1)
                        {
                            score += 3;
                        }
                        else
                        {
                            score += 2;
                        }
                    }
                }

                // Starting from 0 with a strict comparison, the first element with the highest
                // positive score wins. If no element is near a destroyable blocker, null is
                // returned.
                if (lastScore < score)
                {
                    lastScore = score;
                    result = element;
                }
            }

            return result;
        }

        public static GravityTouchElement GetEdgeMostElement(List<GravityTouchElement> elementList)
        {
            if (elementList == null || elementList.Count == 0)
            {
                return null;
            }

            // Lists with fewer than three elements return their first element.
            if (elementList.Count < 3)
            {
                return elementList[0];
            }

            // Sentinels of ±99999, so positions are assumed to lie within that range.
            float highX = -99999;
            float lowX = 99999;
            float lowY = 99999;
            float highY = -99999;
            
            GravityTouchElement highXElement = elementList[0];
            GravityTouchElement lowXElement = elementList[0];
            GravityTouchElement lowYElement = elementList[0];

            for (int i = 0; i < elementList.Count; i++)
            {
                GravityTouchElement oneElement = elementList[i];
                Vector3 vector3 = oneElement.transform.position;

                if (vector3.x < lowX)
                {
                    lowX = vector3.x;
                    lowXElement = oneElement;
                }
                
                if (vector3.x > highX)
                {
                    highX = vector3.x;
                    highXElement = oneElement;
                }
                
                if (vector3.y < lowY)
                {
                    lowY = vector3.y;
                    lowYElement = oneElement;
                }
                
                if (vector3.y > highY)
                {
                    highY = vector3.y;
                }
            }

            // The default pick is the element with the smallest y. When the horizontal spread is
            // larger than the vertical one, the pick is a random choice between the highest-x and
            // lowest-x elements. Example: x from 0 to 4 and y from 0 to 1 give 4 > 1, so one side
            // is chosen at random. Random.Range(0, 99) returns 0..98, and an even number picks the
            // highest x.
            GravityTouchElement edgeElement = lowYElement;

            float columnSpread = Mathf.Abs(highX - lowX);
            float rowSpread = Mathf.Abs(highY - lowY);
            
            if (columnSpread > rowSpread)
            {
                // Column is more spread out, pick a left or right element
                int number = Random.Range(0, 99);
                if (number % 2 == 0)
                {
                    edgeElement = highXElement;
                }
                else
                {
                    edgeElement = lowXElement;
                }
                
            }
            
            return edgeElement;
        }

        public static List<GravityTouchElement> DumbSortElements(List<GravityTouchElement> elements)
        {
            // A null list, or one with at most one element, is returned as is.
            if (elements == null || elements.Count <= 1)
            {
                return elements;
            }
            
            Dictionary<int, GravityHintNode> hintNodes = SimulationUtils.CreateHintNodes(elements);
            List<int> cornerIDs = GetCornerHintNodes(hintNodes);
            // With fewer than two corner nodes, the input order is kept.
            if (cornerIDs.Count < 2)
            {
                return elements;
            }
            List<int> longestPath = null;
            
            // From each corner, a greedy walk repeatedly steps to GetClosestAdjacent, excluding
            // ids already chosen, until it returns -1 or an id already chosen. The longest walk is
            // kept; on ties, the first corner's walk wins.
            for (int i = 0; i < cornerIDs.Count; i++)
            {
                List<int> selectedIDs = new List<int>();
                
                int count = elements.Count;
                int safety = 0;
                bool stillSearching = true;

                int targetID = cornerIDs[i];
                selectedIDs.Add(targetID);
                
                GravityHintNode currentNode = hintNodes[targetID];

                // The walk is capped at the element count in iterations. An iteration whose
                // counter equals the corner's id takes no step but still counts toward the cap.
                while (stillSearching && safety < count )
                {
                    if (safety != targetID)
                    {
                        int newID = currentNode.GetClosestAdjacent(hintNodes, selectedIDs);
                        if (newID != -1 && !selectedIDs.Contains(newID))
                        {
                            selectedIDs.Add(newID);
                            currentNode = hintNodes[newID];
                        }
                        else
                        {
                            stillSearching = false;
                        }
                    }
                    
                    safety ++;
                }

                if (longestPath == null || selectedIDs.Count > longestPath.Count)
                {
                    longestPath = selectedIDs;
                }
            }

            if (longestPath != null && longestPath.Count > 0)
            {
                // Sort elements based on ids 
                List<GravityTouchElement> resultList = new List<GravityTouchElement>();
                for (int i = 0; i < longestPath.Count; i++)
                {
                    int id = longestPath[i];
                    // Ids index straight into elements because CreateHintNodes assigns ids by
                    // index. Elements the walk did not reach are left out, so the result can be
                    // shorter than the input.
                    resultList.Add(elements[id]);
                }

                return resultList;
            }
            
            return elements;
        }

        public static Dictionary<int, GravityHintNode> CreateHintNodes(List<GravityTouchElement> elements)
        {
            Dictionary<int, GravityHintNode> result = new Dictionary<int, GravityHintNode>();
            
            for (int i = 0; i < elements.Count; i++)
            {
                // Node ids equal list indices, which is what lets the loop below look nodes up as
                // result[i].
                GravityHintNode hintNode = new GravityHintNode(i, elements[i]);
                result.Add(hintNode.nodeID, hintNode);
            }

            // Every ordered pair of distinct nodes is offered to AddAdjacent, so the cost grows as
            // n²; which pairs become adjacent is decided inside GravityHintNode.
            for (int i = 0; i < result.Count; i++)
            {
                GravityHintNode targetNode = result[i];
                for (int j = 0; j < result.Count; j++)
                {
                    if (i != j)
                    {
                        targetNode.AddAdjacent(result[j]);
                    }
                }
            }
            
            return result;
        }

        public static List<int> GetCornerHintNodes(Dictionary<int, GravityHintNode> hintNodes)
        {
            List<int> result = new List<int>();
            
            foreach (int id in hintNodes.Keys)
            {
                // A corner is a node that does not have multiple neighbours.
                if (!hintNodes[id].HasMultipleAdjacents())
                {
                    result.Add(id);
                }
            }
            
            // fallback

            if (result.Count <= 0)
            {
                // Used when every node has multiple neighbours. All four picks start at key 0 and
                // are updated by comparing positions, Y for the first pair and X for the second.
                int lowestID = 0;
                int highestID = 0;
                int rightMostID = 0;
                int leftMostID = 0;
            
                foreach (int id in hintNodes.Keys)
                {
                    GravityHintNode node = hintNodes[id];
                    // Because of the else, a node that replaces lowestID is not also compared
                    // against highestID in the same pass; the X pair works the same way.
                    if (hintNodes[lowestID].GetPositionY() < node.GetPositionY())
                    {
                        lowestID = id;
                    }
                    else
                    if (hintNodes[highestID].GetPositionY() > node.GetPositionY())
                    {
                        highestID = id;
                    }

                    if (hintNodes[rightMostID].GetPositionX() > node.GetPositionX())
                    {
                        rightMostID = id;
                    }
                    else
                    if (hintNodes[leftMostID].GetPositionX() < node.GetPositionX())
                    {
                        leftMostID = id;
                    }
                
                
                }
                
                // Repeated picks are skipped, so the fallback returns one to four distinct ids.
                result.Add(lowestID);

                if (highestID != lowestID)
                {
                    result.Add(highestID);
                }
                if (leftMostID != lowestID && leftMostID != highestID)
                {
                    result.Add(leftMostID);
                }

                if (rightMostID != lowestID && rightMostID != highestID && rightMostID != leftMostID)
                {
                    result.Add(rightMostID);
                }
            }
            
            return result;
        }
    }
}
