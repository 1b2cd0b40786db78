/*
 * Builds an adjacency graph over a group of touch elements and orders them along a long chain. The
 * constructor turns the elements into hint nodes keyed by list index. GetOutermostElements returns
 * the nodes with exactly one neighbour. SortForLongestPath spreads outward from the target's node,
 * lets each SimulationPathNode collect paths, and returns the elements of the longest path in
 * reverse. hasSingleAdjacentNodes is set only inside GetOutermostElements and is never cleared, so
 * read HasSingleAdjacentNodes after that call. Clean empties the shared node map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationPathSearch
    {
        private Dictionary<int, GravityHintNode> hintNodes;
        private List<GravityTouchElement> elements;
        private bool hasSingleAdjacentNodes;
        
        public SimulationPathSearch(List<GravityTouchElement> elements)
        {
            this.elements = elements;
            hintNodes = SimulationUtils.CreateHintNodes(elements);
        }

        public bool HasSingleAdjacentNodes
        {
            get { return hasSingleAdjacentNodes;  }
        }

        public List<GravityTouchElement> GetOutermostElements()
        {
            if (elements == null || elements.Count == 0)
            {
                return null;
            }

            List<int> baseNodes = new List<int>();
            
            foreach (int id in hintNodes.Keys)
            {
                GravityHintNode node = hintNodes[id];
                // A node with exactly one neighbour is the end of a chain.
                if (node.adjacentNodes.Count == 1)
                {
                    baseNodes.Add(id);
                    hasSingleAdjacentNodes = true;
                }
            }

            List<GravityTouchElement> returnList = new List<GravityTouchElement>();
            for (int i = 0; i < baseNodes.Count; i++)
            {
                int id = baseNodes[i];
                GravityHintNode node = hintNodes[id];
                returnList.Add(node.element);
            }
            
            // When no node has exactly one neighbour, every element is returned.
            if (returnList.Count <= 0)
            {
                returnList.AddRange(elements);
            }

            return returnList;
        }

        public List<GravityTouchElement> SortForLongestPath(GravityTouchElement targetElement)
        {
            // With fewer than three elements, the same list instance is returned unchanged.
            if (elements == null || elements.Count < 3)
            {
                return elements;
            }
            
            // If the target is not in the group, targetID stays 0, and the search starts from
            // element 0.
            int targetID = 0;
            foreach (int id in hintNodes.Keys)
            {
                if (hintNodes[id].element == targetElement)
                {
                    targetID = id;
                    break;
                }
            }

            List<int> hintList = CreateLongestPath(targetID);
            List<GravityTouchElement> returnList = new List<GravityTouchElement>();
            
            // Paths run from the start node outward, so reversing them makes the returned list end
            // at the target element.
            for (int i = hintList.Count-1; i >= 0 ; i--)
            {
                int id = hintList[i];
                returnList.Add(hintNodes[id].element);
            }
            
            return returnList;
        }

        private List<int> CreateLongestPath(int startID)
        {
            if (hintNodes.Count <= 0)
            {
                return null;
            }

            // An unknown start id is replaced by the first key in the map.
            if (!hintNodes.ContainsKey(startID))
            {
                List<int> keys = new List<int>(hintNodes.Keys);
                startID = keys[0];
            }

            Dictionary<int, SimulationPathNode> pathNodes = new Dictionary<int, SimulationPathNode>();
            foreach (int nodeID in hintNodes.Keys)
            {
                SimulationPathNode pathNode = new SimulationPathNode(nodeID, startID);
                pathNodes.Add(pathNode.id, pathNode);
            }
            

            int totalNodes = hintNodes.Count;
            // Caps the expansion at node count + 1 rounds.
            int safety = totalNodes;

            List<int> processNodeIDs = new List<int>();
            List<int> processedNodeIDs = new List<int>();

            processNodeIDs.Add(startID);

            bool hasConnectedAdjacents = true;
            // Each round processes the current frontier: every neighbour of a frontier node
            // receives that node's paths through AddNodeToPath. Frontier nodes also extend one
            // another, so paths can grow sideways within a layer, not only outward.
            while (hasConnectedAdjacents && safety >= 0)
            {
                int nodesToProcess = processNodeIDs.Count;
                
                List<int> newNodeIDs = new List<int>();
                
                for (int i = nodesToProcess-1; i >= 0; i--)
                {
                    int processID = processNodeIDs[i];
                    GravityHintNode node = hintNodes[processID];
                    for (int j = 0; j < node.adjacentNodes.Count; j++)
                    {
                        int adjacentID = node.adjacentNodes[j];
                        
                        SimulationPathNode pathNode = pathNodes[adjacentID];
                        SimulationPathNode processPathNode = pathNodes[processID];
                        
                        pathNode.AddNodeToPath(processPathNode);
                    
                        // A neighbour already in the frontier, or already processed, is not queued
                        // again.
                        if (!processNodeIDs.Contains(adjacentID) && !processedNodeIDs.Contains(adjacentID))
                        {
                            newNodeIDs.Add(adjacentID);
                        }
                    }

                    processedNodeIDs.Add(processID);
                }
                
                processNodeIDs.Clear();
                processNodeIDs.AddRange(newNodeIDs);

                hasConnectedAdjacents = processNodeIDs.Count > 0;
                safety--;
            }
            // Get the longest path based on the start node
            
            List<int> longestPath = null;
            // The longest path over all nodes wins. The strict comparison keeps the first one
            // found, in dictionary key order, on ties.
            foreach (int nodeID in pathNodes.Keys)
            {
                SimulationPathNode pathNode = pathNodes[nodeID];
                List<int> path = pathNode.GetLongestPath();
                if (path != null)
                {
                    if (longestPath == null)
                    {
                        longestPath = path;
                    }
                    else
                    {
                        if (longestPath.Count < path.Count)
                        {
                            longestPath = path;
                        }
                    }
                }
            }
            
            return longestPath;
        }

        public void Clean()
        {
            if (hintNodes != null && hintNodes.Count > 0)
            {
                hintNodes.Clear();
            }
        }
    }
}
