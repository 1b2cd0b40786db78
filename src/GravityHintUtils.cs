/*
 * Static helpers for gravity hints. They grow sets of same-type elements by touch range, test for
 * static blockers with 2D linecasts, pick element groups to suggest, and shuffle tiles or lists.
 * Range tests sum two elements' ConnectRadius values scaled by HINT_DISTANCE_PRECISION and reject
 * pairs split by a non-impurity GravityBlocker. The group pickers build GravityHintNode graphs per
 * tile type and use CheckHintNodesUsable and CheckHintGroup to reject groups made only of
 * obstacle-attached or kinematic tiles. They return null or an empty list, depending on the
 * method, when nothing fits.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LandaRen;

public static class GravityHintUtils
{
    /// <summary>
    /// Slightly below 1, so two elements must be a little closer than their summed radii to count
    /// as touching.
    /// </summary>
    public const float HINT_DISTANCE_PRECISION = 0.999999f;   //  allow a change due to calculation errors.

    /// <summary>
    /// Returns same-type elements reachable from the given cubes through chains of in-range,
    /// unblocked neighbours, without the given cubes themselves; null or empty input returns an
    /// empty list.
    /// </summary>
    public static List<GravityTouchElement> GetNearbyElements(List<GravityTouchElement> cubes)
    {
        List<GravityTouchElement> nearbyElements = new List<GravityTouchElement>();
        if (cubes == null || cubes.Count <= 0)
        {
            return nearbyElements;
        }

        // The whole search uses the tile type of the first cube.
        TileType tileType = cubes[0].GravityTileType;
        List<GravityTouchElement> allCubes = GamePlayManager.Instance.GetAllGravityElementsOfType(tileType);

        for (int i = 0; i < cubes.Count; i++)
        {
            nearbyElements.Add(cubes[i]);
        }

        // The starting cubes are removed from the candidate pool walking backwards, so RemoveAt
        // does not shift entries not yet visited.
        int allCountTemp = allCubes.Count;
        for (int i = (allCountTemp - 1); i >= 0; i--)
        {
            if (nearbyElements.Contains(allCubes[i]))
            {
                allCubes.RemoveAt(i);
            }
        }

        //  80 and 100 counts are chosen up to 80 element size.
        for (int i = 0, tempValue = 100; i < nearbyElements.Count && allCubes.Count > 0 && tempValue > 0; i++)
        {
            tempValue--;

            allCountTemp = allCubes.Count;
            for (int j = (allCountTemp - 1); j >= 0; j--)
            {
                GravityTouchElement currentElement = allCubes[j];
                if (IsElementNearby(nearbyElements, currentElement))
                {
                    nearbyElements.Add(currentElement);
                    allCubes.Remove(currentElement);
                }
            }
        }

        // The starting cubes are taken out again, so only newly found neighbours are returned.
        for (int i = 0; i < cubes.Count; i++)
        {
            nearbyElements.Remove(cubes[i]);
        }

        return nearbyElements;
    }

    //  creates the approach for the last touched item
    public static List<GravityTouchElement> GetNearbyElementsV2(List<GravityTouchElement> touchedList)
    {
        // Only the last touched element seeds the search; the other touched elements are kept out
        // of the result, and the returned list includes the last touched element itself.
        List<GravityTouchElement> nearbyElements = new List<GravityTouchElement>();
        List<GravityTouchElement> clonedElements = touchedList.ToList();


        // touchedList needs at least one entry, as its last index is read before any check.
        GravityTouchElement lastTouchedElement = touchedList[touchedList.Count - 1];
        // During an active tutorial, unless ignoreTag is set, candidates come from the tutorial
        // elements of the type instead of all elements of the type.
        bool tutorialRequired = TutorialHandler.Instance.IsTutorialActive() && !TutorialHandler.Instance.ignoreTag;
        if (lastTouchedElement == null)
        {
            return nearbyElements;
        }

        TileType tileType = touchedList[0].GravityTileType;
        List<GravityTouchElement> allCubes = tutorialRequired ? GamePlayManager.Instance.GetAllTutorialElementOfType(tileType) :
                                                                GamePlayManager.Instance.GetAllGravityElementsOfType(tileType);

        nearbyElements.Add(lastTouchedElement);
        clonedElements.Remove(lastTouchedElement);

        //  80 and 100 counts are chosen up to 80 element size.
        for (int i = 0, tempValue = 100; i < nearbyElements.Count && tempValue > 0 && allCubes.Count > 0; i++)
        {
            tempValue--;
            for (int j = 0; j < allCubes.Count; j++)
            {
                GravityTouchElement currentElement = allCubes[j];
                if (clonedElements.Contains(currentElement) || nearbyElements.Contains(currentElement))
                {
                    continue;
                }
                if (IsElementNearby(nearbyElements, currentElement))
                {
                    nearbyElements.Add(currentElement);
                    allCubes.Remove(currentElement);
                }
            }
        }

        return nearbyElements;
    }

    public static List<GravityTouchElement> GetUnhintedElements(List<GravityTouchElement> hintedCubes)
    {
        // Returns every tile known to the tile handler except the given ones; each given element
        // is cast to GravityTile before removal, so entries must be tiles.
        List<GravityTile> allCubes = GamePlayManager.Instance.GetTileHandler().AllTiles.ToList();

        foreach (GravityTouchElement element in hintedCubes)
        {
            allCubes.Remove((GravityTile)element);
        }

        // The converter upcasts each tile, because a List of GravityTile cannot be used directly
        // as a List of GravityTouchElement.
        List<GravityTouchElement> convertedCubes = allCubes.ConvertAll(new Converter<GravityTile, GravityTouchElement>(GravityHintUtils.ToGravityTouchElement));
        return convertedCubes;
    }

    public static GravityTouchElement ToGravityTouchElement(GravityTile element)
    {
        return element;
    }

    /// <summary>
    /// True as soon as any reference element is within the scaled summed radii and not separated by
    /// a static blocker; an empty reference list gives false. Distance is Vector2, so z is ignored.
    /// </summary>
    public static bool IsElementNearby(List<GravityTouchElement> refElements, GravityTouchElement element)
    {
        Vector3 currentElementPos = element.transform.position;
        for (int i = 0; i < refElements.Count; i++)
        {
            Vector3 refPos = refElements[i].transform.position;

            float checkDistance = refElements[i].ConnectRadius + element.ConnectRadius;
            checkDistance *= HINT_DISTANCE_PRECISION; ;  // allow a change due to calculation errors.
            float touchedDistance = Vector2.Distance(currentElementPos, refPos);
            bool isBlocked = GravityHintUtils.IsBlockedByBlocker(refElements[i].transform.position, element.transform.position);
            if (touchedDistance <= checkDistance && !isBlocked)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsBlockedByBlocker(Vector3 firstPos, Vector3 secondPos)
    {
        //2D so set z to zero
        firstPos.z = 0;
        secondPos.z = 0;

        // True when the segment between the points crosses a GravityBlocker that is not an
        // impurity; impurity blockers and colliders without a GravityBlocker do not block.
        RaycastHit2D[] hits = Physics2D.LinecastAll(firstPos, secondPos);

        List<RaycastHit2D> blockersHit = new List<RaycastHit2D>();
        //we already know we hit without self hit since i start with transform.position and end at targets transform.position
        for (int i = 0; i < hits.Length; i++)
        {
            GravityBlocker blocker = hits[i].transform.gameObject.GetComponent<GravityBlocker>();
            if (blocker != null)
            {
                if (!blocker.IsImpurity)
                {
                    //we have hit a static blocker thus is not possible to move the element to the given position :)
                    blockersHit.Add(hits[i]);
                    // Scanning stops at the first static blocker, so the list holds at most one
                    // hit.
                    break;
                }
            }
        }

        return (blockersHit.Count > 0);
    }

    /// <summary>
    /// Swaps the scene positions of random tile pairs a random number of times; the list order
    /// itself is unchanged. Example with 10 tiles: loopCount is drawn between 5 and 8 and the loop
    /// runs once more than that. Pairs where either tile is untouchable or attached to an obstacle
    /// are skipped, so fewer swaps may happen.
    /// </summary>
    public static void ShuffleTiles(List<GravityTile> tiles)
    {
        if (tiles == null || tiles.Count <= 0)
        {
            return;
        }

        int loopCount = UnityEngine.Random.Range((tiles.Count / 2), tiles.Count - 1);
        while (loopCount >= 0)
        {
            loopCount--;

            int firstIndex = UnityEngine.Random.Range(0, tiles.Count - 1);
            int secondIndex = UnityEngine.Random.Range(0, tiles.Count - 1);

            // Equal picks move the second index one step on, wrapping to 0, so lists of two or
            // more tiles never pair a tile with itself.
            if (secondIndex == firstIndex)
            {
                secondIndex++;
                if (secondIndex >= tiles.Count)
                {
                    secondIndex = 0;
                }
            }

            GravityTile tile1 = tiles[firstIndex];
            GravityTile tile2 = tiles[secondIndex];

            //  dont move blocked objects
            if (tile1.AllowTouch && !tile1.IsAttachedToObstacle() && tile2.AllowTouch && !tile2.IsAttachedToObstacle())
            {
                GravityUtils.SwitchPosition(tile1.gameObject, tile2.gameObject);
            }

        }
    }

    /// <summary>
    /// Shuffles in place by swapping each index with a random index at or after it, since the int
    /// overload of Random.Range excludes its maximum. The same list instance is returned.
    /// </summary>
    public static List<GravityElement> MixUpList(List<GravityElement> list)
    {
        // Elements count to loop
        int arrayCounter = list.Count;
        // Iterate...
        for (int i = 0; i < arrayCounter; i++)
        {
            // ...shuffle thru right side array
            GravityElement temporaryElement = list[i];
            int randomIndex = UnityEngine.Random.Range(i, list.Count);

            list[i] = list[randomIndex];
            list[randomIndex] = temporaryElement;
        }
        return list;
    }

    /// <summary>
    /// Returns each integer from min up to but excluding max once, in random order; a negative min,
    /// a max that is not positive, or min not below max gives an empty list. Example: (0, 3) might
    /// give 2, 0, 1.
    /// </summary>
    public static List<int> RandomizeList(int min, int max)
    {
        List<int> randomIndexList = new List<int>();

        if (min >= 0 && max > 0 && min < max)
        {
            List<int> indexList = new List<int>();
            for (int i = min; i < max; i++)
            {
                indexList.Add(i);
            }

            int indexCount = indexList.Count;
            // Each pass removes one random remaining value, so no value repeats and all of them
            // are used.
            for (int i = (indexCount - 1); i >= 0; i--)
            {
                int randomIndex = UnityEngine.Random.Range(0, indexList.Count);
                int firstvalue = indexList[randomIndex];
                indexList.RemoveAt(randomIndex);

                randomIndexList.Add(firstvalue);
            }
        }

        return randomIndexList;
    }

    /// <summary>
    /// Visits tile types in random order and returns the first group of at least three same-type
    /// elements that passes CheckHintNodesUsable and CheckHintGroup, or null when none does.
    /// </summary>
    public static List<GravityTouchElement> GetRandomGroupedElements()
    {
        //  the minimum required group count
        int minGroupCount = 3;
        List<int> randomTileOrder = GravityHintUtils.RandomizeList(0, TileDataHandler.Instance.GetMaxData());

        for (int i = 0; i < randomTileOrder.Count; i++)
        {
            // The random order covers indices 0 up to GetMaxData minus one, and each index is cast
            // to TileType.
            TileType currentTile = (TileType)randomTileOrder[i];
            List<GravityTouchElement> allElements = GravityTileUtils.GetElementsInArea(currentTile);
            // A type with fewer than three elements cannot form a group, so its graph is never
            // built.
            if (allElements.Count < minGroupCount)
            {
                continue;
            }

            // The grouped lists hold node IDs, which are keys of hintNodes and are used below to
            // fetch each node's element.
            Dictionary<int, GravityHintNode> hintNodes = GravityPlayerSimulation.SimulationUtils.CreateHintNodes(allElements);
            List<List<int>> groupedIDList = GravityPlayerSimulation.SimulationUtils.CreateElementGroups(hintNodes);

            for (int j = 0; j < groupedIDList.Count; j++)
            {
                List<int> ids = groupedIDList[j];
                if (!CheckHintNodesUsable(ids, hintNodes))
                {
                    continue;
                }
                List<GravityTouchElement> finalList = new List<GravityTouchElement>();
                //  get elements of group once hinted by user should trigger obstacles
                for (int k = 0; k < ids.Count; k++)
                {
                    int id = ids[k];
                    finalList.Add(hintNodes[id].element);
                }

                if (finalList.Count >= minGroupCount)
                {
                    bool hintable = CheckHintGroup(finalList);
                    if (hintable)
                    {
                        return finalList;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a passing group of exactly three at once when one is found; otherwise keeps the
    /// smallest passing group of three or more across all types. Example: passing groups of 5 and
    /// then 4 leave the 4-element group kept, and a later passing group of 3 is returned
    /// immediately.
    /// </summary>
    public static List<GravityTouchElement> GetSmallestGroupedElements()
    {
        int minGroupCount = 3;
        // Any passing group with fewer than 999 elements can become the first candidate.
        int searchValue = 999;
        List<GravityTouchElement> returnList = null;

        List<int> randomTileOrder = GravityHintUtils.RandomizeList(0, TileDataHandler.Instance.GetMaxData());
        for (int i = 0; i < randomTileOrder.Count; i++)
        {
            TileType currentTile = (TileType)randomTileOrder[i];
            List<GravityTouchElement> allElements = GravityTileUtils.GetElementsInArea(currentTile);
            if (allElements.Count < minGroupCount)
            {
                continue;
            }

            Dictionary<int, GravityHintNode> hintNodes = GravityPlayerSimulation.SimulationUtils.CreateHintNodes(allElements);
            List<List<int>> groupedIDList = GravityPlayerSimulation.SimulationUtils.CreateElementGroups(hintNodes);

            for (int j = 0; j < groupedIDList.Count; j++)
            {
                List<int> ids = groupedIDList[j];
                if (!CheckHintNodesUsable(ids, hintNodes))
                {
                    continue;
                }
                List<GravityTouchElement> finalList = new List<GravityTouchElement>();
                //  get elements of group once hinted by user should trigger obstacles
                for (int k = 0; k < ids.Count; k++)
                {
                    int id = ids[k];
                    finalList.Add(hintNodes[id].element);
                }

                if (finalList.Count == minGroupCount)
                {
                    bool hintable = CheckHintGroup(finalList);
                    if (hintable)
                    {
                        return finalList;
                    }
                }

                if (finalList.Count >= minGroupCount && finalList.Count < searchValue && CheckHintGroup(finalList))
                {
                    searchValue = finalList.Count;
                    returnList = finalList;
                }
            }
        }
        // The kept group is checked again before it is returned; null means no group passed.
        if (returnList != null && CheckHintGroup(returnList))
        {
            return returnList;
        }

        return null;
    }

    /// <summary>
    /// For each tile type with at least three elements, builds a new node graph with blocker-aware
    /// links and takes its largest connected group. That group replaces the best so far when it is
    /// larger and usable. Returns the best group's elements, or an empty list when none qualifies.
    /// </summary>
    public static List<GravityTouchElement> GetBiggestGroupedElements()
    {
        List<GravityHintNode> finalNodeList = new List<GravityHintNode>();

        int tileCount = TileDataHandler.Instance.GetMaxData();
        int maxCount = 0;
        for (int i = 0; i < tileCount; i++)
        {
            TileType currentTile = (TileType)i;
            List<GravityTouchElement> elements = GravityTileUtils.GetElementsInArea(currentTile);
            // Types with fewer elements than the current best are skipped, because none of their
            // groups could beat it.
            if (elements.Count < maxCount || elements.Count < 3)
            {
                continue;
            }

            Dictionary<int, GravityHintNode> hintNodes = new Dictionary<int, GravityHintNode>();
            for (int j = 0; j < elements.Count; j++)
            {
                // Node IDs are the 0-based element indices, which makes the hintNodes[j] and
                // hintNodes[k] lookups below valid.
                GravityHintNode newNode = new GravityHintNode(j, elements[j]);
                hintNodes.Add(newNode.nodeID, newNode);
            }

            int workCount = 0;
            // Every ordered pair is tried; AddAdjacent links both nodes and returns false the
            // second time, so workCount counts each linked pair once. Example: three elements in a
            // chain give workCount 2.
            for (int j = 0; j < hintNodes.Count; j++)
            {
                GravityHintNode baseNode = hintNodes[j];

                for (int k = 0; k < hintNodes.Count; k++)
                {
                    if (j != k)
                    {
                        GravityHintNode adjacentNode = hintNodes[k];
                        if (baseNode.AddAdjacent(adjacentNode))
                        {
                            workCount++;
                        }
                    }
                }
            }

            // Two links are the fewest that can join three elements.
            if (workCount > 1)//contains any adjacents
            {
                List<int> adjacentList = FormAdjacentGroup(hintNodes);
                if (adjacentList.Count > maxCount && CheckHintNodesUsable(adjacentList, hintNodes))
                {
                    maxCount = adjacentList.Count;
                    finalNodeList.Clear();
                    for (int j = 0; j < adjacentList.Count; j++)
                    {
                        finalNodeList.Add(hintNodes[adjacentList[j]]);
                    }
                }
            }
        }

        //  get elements of group once hinted by user should trigger obstacles
        List<GravityTouchElement> finalList = new List<GravityTouchElement>();
        if (maxCount > 0)
        {
            for (int i = 0; i < finalNodeList.Count; i++)
            {
                finalList.Add(finalNodeList[i].element);
            }
        }
        finalNodeList.Clear();
        return finalList;
    }

    /// <summary>
    /// Only unblocked nodes of the group are examined. It returns true when one of them has exactly
    /// one link, has any unblocked neighbour, or has a neighbour with more than one link. A group
    /// whose nodes are all blocked, or all missing from hintNodes, returns false.
    /// </summary>
    public static bool CheckHintNodesUsable(List<int> ids, Dictionary<int, GravityHintNode> hintNodes)
    {
        List<int> clonedIds = new List<int>();
        for (int i = 0; i < ids.Count; i++)
        {
            int currentID = ids[i];
            if (hintNodes.ContainsKey(currentID) && !hintNodes[currentID].isBlocked)
            {
                clonedIds.Add(currentID);
            }
        }

        for (int j = 0; j < clonedIds.Count; j++)
        {
            int currentID = clonedIds[j];
            if (hintNodes[currentID].adjacentNodes.Count == 1)
            {
                return true;
            }
            if (CheckForUnblockedNode(hintNodes[currentID].adjacentNodes, hintNodes))
            {
                return true;
            }
            for (int i = 0; i < hintNodes[currentID].adjacentNodes.Count; i++)
            {
                int aID = hintNodes[currentID].adjacentNodes[i];
                GravityHintNode adjNode = hintNodes[aID];
                if (adjNode.adjacentNodes.Count > 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when any listed ID exists in hintNodes and is unblocked; an empty list gives false.
    /// </summary>
    public static bool CheckForUnblockedNode(List<int> ids, Dictionary<int, GravityHintNode> hintNodes)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            int currentID = ids[i];
            if (hintNodes.ContainsKey(currentID) && !hintNodes[currentID].isBlocked)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the largest connected set of node IDs, grown from each start node not yet used. For
    /// each start, one sweep adds nodes linked to any member and keeps the rest as leftovers, and a
    /// retry loop then works through the leftovers. When a group beats the best size so far,
    /// usedIdList is replaced by its members, so later starts skip those nodes.
    /// </summary>
    public static List<int> FormAdjacentGroup(Dictionary<int, GravityHintNode> hintNodes)
    {
        List<List<int>> allGroups = new List<List<int>>();
        List<int> usedIdList = new List<int>();
        int choosenIndex = 0;
        int maxValue = 0;

        foreach (int currentNodeID in hintNodes.Keys)
        {
            if (usedIdList.Contains(currentNodeID))
            {
                continue;
            }

            List<int> baseList = new List<int>();
            baseList.Add(currentNodeID);

            List<int> checkablesList = new List<int>();
            foreach (int searchedID in hintNodes.Keys)
            {

                if (usedIdList.Contains(searchedID))
                {
                    continue;
                }

                if (currentNodeID == searchedID)
                {
                    continue;
                }

                bool isAdjacent = false;
                for (int j = 0; j < baseList.Count; j++)
                {
                    int listID = baseList[j];
                    if (GravityHintNode.CheckNodesAdjacent(hintNodes[listID], hintNodes[searchedID]))
                    {
                        if (!baseList.Contains(searchedID))
                        {
                            baseList.Add(searchedID);
                            isAdjacent = true;
                            break;
                        }
                    }
                }

                if (!isAdjacent && !checkablesList.Contains(searchedID))
                {
                    checkablesList.Add(searchedID);
                }
            }

            // The loop runs while testMax is zero or more, so at most 51 leftover checks are made
            // per start node.
            int testMax = 50;
            int loopValue = 0;
            while (testMax >= 0 && loopValue < checkablesList.Count)
            {
                testMax--;
                int controlID = checkablesList[loopValue];
                if (baseList.Contains(controlID))
                {
                    checkablesList.RemoveAt(loopValue);
                    continue;
                }

                bool howAdjacented = false;
                for (int i = 0; i < baseList.Count; i++)
                {
                    int baseID = baseList[i];
                    if (GravityHintNode.CheckNodesAdjacent(hintNodes[baseID], hintNodes[controlID]))
                    {
                        baseList.Add(controlID);
                        checkablesList.RemoveAt(loopValue);
                        howAdjacented = true;
                        break;
                    }
                }
                // Going back to the first leftover after an addition rechecks earlier leftovers
                // against the new member. Example: leftovers [A, B] where only B touches the group
                // and A touches B: A fails, B joins, the scan restarts and A joins.
                loopValue = howAdjacented ? 0 : loopValue + 1;
            }

            if (baseList.Count > maxValue)
            {
                maxValue = baseList.Count;
                choosenIndex = allGroups.Count;
                usedIdList = new List<int>(baseList);
            }
            allGroups.Add(baseList);
        }

        if (choosenIndex < allGroups.Count)
        {
            return allGroups[choosenIndex];
        }

        return allGroups[0];
    }

    /// <summary>
    /// Returns the neighbour nearest to basePos in 3D distance, keeping the earlier one on ties, or
    /// null for an empty list.
    /// </summary>
    public static GravityTouchElement GetClosestElement(Vector3 basePos, List<GravityTouchElement> neighbors)
    {
        float minDistance = 999999;
        GravityTouchElement returnElement = null;
        for (int i = 0; i < neighbors.Count; i++)
        {
            float currentDistance = Vector3.Distance(neighbors[i].gameObject.transform.position, basePos);
            if (currentDistance < minDistance)
            {
                minDistance = currentDistance;
                returnElement = neighbors[i];
            }
        }

        return returnElement;
    }

    /// <summary>
    /// Counts tiles that are attached to an obstacle or have a kinematic Body. The group is
    /// hintable only when at least one element is not counted, and elements without a GravityTile
    /// are never counted. An empty list gives false because 0 equals 0.
    /// </summary>
    public static bool CheckHintGroup(List<GravityTouchElement> elements)
    {
        int count = 0;
        for (int i = 0; i < elements.Count; i++)
        {
            GravityTile tile = elements[i].GetComponent<GravityTile>();
            if (tile != null)
            {
                if (tile.IsAttachedToObstacle())
                {
                    count++;
                    continue;
                }
                if (tile.Body.isKinematic)
                {
                    count++;
                    continue;
                }
            }
        }
        return (count != elements.Count);
    }

    /// <summary>
    /// True when each element has another element within twice the first element's ConnectRadius.
    /// This rules out isolated elements but does not prove the set is one chain, so two far-apart
    /// pairs still pass. A single element, null or an empty list gives false.
    /// </summary>
    public static bool CheckElementsConnected(List<GravityTouchElement> elements)
    {
        if (elements == null || elements.Count <= 0)
        {
            return false;
        }
        float distance = elements[0].ConnectRadius * 2;
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < elements.Count; i++)
        {
            positions.Add(elements[i].gameObject.transform.position);
        }

        bool isConnected = true;
        for (int i = 0; i < positions.Count; i++)
        {
            bool elementConnected = false;
            for (int j = 0; j < positions.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                float controlDistance = Vector3.Distance(positions[i], positions[j]);
                if (controlDistance <= distance)
                {
                    elementConnected = true;
                    break;
                }
            }
            if (!elementConnected)
            {
                isConnected = false;
                break;
            }
        }

        return isConnected;
    }
}
