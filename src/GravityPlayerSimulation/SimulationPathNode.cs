/*
 * Records, for one node of an element graph, the paths that lead to it from a shared start node,
 * each as a list of node ids. The path search calls AddNodeToPath on a node once for each
 * neighbour it processes. That call extends the neighbour's longest path that does not already
 * pass through this node, so no path revisits an id. AddPath keeps the stored set free of exact
 * duplicates, and GetLongestPath reads the result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GravityPlayerSimulation
{
    public class SimulationPathNode
    {
        /// <summary>
        /// id is this node's key in the hint node map; startId is the root every stored path begins
        /// from.
        /// </summary>
        public int id;
        public int startId;
        public List<List<int>> paths;

        public SimulationPathNode(int nodeID, int startNodeID)
        {
            id = nodeID;
            startId = startNodeID;
            paths = new List<List<int>>();
        }

        public void AddNodeToPath(SimulationPathNode otherNode)
        {
            if (otherNode == null)
            {
                return;
            }

            // Skipping paths that already contain this node's id keeps the new path from looping
            // back through it.
            List<int> lastPath = otherNode.GetLongestPathWithoutID(id);
            List<int> newPath = new List<int>();

            // A neighbour with no usable path can only start a path if it is the start node
            // itself. Example: start 0, this node 2, neighbour 0 gives [0, 2]. Any other neighbour
            // without a path adds nothing yet.
            if (lastPath == null || lastPath.Count == 0)
            {
                if (otherNode.id != startId)
                {
                    return;
                }

                newPath.Add(startId);
            }
            else
            {
                // AddRange copies the ids into a new list, so the neighbour's stored path is not
                // changed when ids are appended.
                newPath.AddRange(lastPath);

            }
            
            // Needed when the neighbour is the start node, whose id is already first in newPath.
            if (!newPath.Contains(otherNode.id))
            {
                newPath.Add(otherNode.id);
            }

            if (!newPath.Contains(id))
            {
                newPath.Add(id);
            }

            AddPath(newPath);
        }

        public void AddPath(List<int> newPath)
        {
            if (newPath == null || newPath.Count <= 0)
            {
                return;
            }

            // Paths count as duplicates only when they hold the same ids in the same order, so
            // [0,1,2] and [0,2,1] are both kept.
            bool add = true;
            for (int i = 0; i < paths.Count; i++)
            {
                List<int> path = paths[i];
                if (path.Count == newPath.Count)
                {
                    bool identical = true;
                    for (int j = 0; j < path.Count; j++)
                    {
                        if (path[j] != newPath[j])
                        {
                            identical = false;
                            break;
                        }
                    }

                    if (identical)
                    {
                        add = false;
                        break;
                    }
                }
            }

            if (add)
            {
                paths.Add(newPath);
            }
        }

        public List<int> GetLongestPath()
        {
            int longestId = -1;
            int longestCount = 0;

            for (int i = 0; i < paths.Count; i++)
            {
                // The strict comparison keeps the earliest path on ties. If there are no paths,
                // null is returned.
                if (paths[i].Count > longestCount)
                {
                    longestId = i;
                    longestCount = paths[i].Count;
                }
            }

            if (longestId >= 0 && longestId < paths.Count)
            {
                return paths[longestId];
            }

            return null;
        }
        
        /// <summary>
        /// The parameter id hides the field id; paths containing the parameter's value are ignored.
        /// </summary>
        public List<int> GetLongestPathWithoutID(int id)
        {
            int longestId = -1;
            int longestCount = 0;

            for (int i = 0; i < paths.Count; i++)
            {
                List<int> path = paths[i];
                if (path.Contains(id))
                {
                    continue;
                }
                
                if (paths[i].Count > longestCount)
                {
                    longestId = i;
                    longestCount = paths[i].Count;
                }
            }

            if (longestId >= 0 && longestId < paths.Count)
            {
                return paths[longestId];
            }

            return null;
        }
    }
}
