/*
 * Keeps a singleton that maps level numbers to cloud cluster objects and removes each cluster once
 * the player reaches its map node. Levels are compared by the node index that
 * LevelProgressionManager returns, not by level number. A cluster on the current node plays all
 * its child animations and is destroyed 3.5 seconds later. A cluster on an earlier node, or any
 * cluster up to and including the current node in DestroyClustersImmediately, is destroyed at
 * once. Handled keys are dropped from the map, so later calls skip them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudDisperseManager : MonoBehaviour 
{
    private static CloudDisperseManager sharedInstance = null;
    public static CloudDisperseManager Instance { get { return sharedInstance; } }

    private const float MAXIMUM_ALLOWED_TIME = 3.5f;

    [SerializeField]
    private List<GameObject> cloudClusters = new List<GameObject>();
    private Dictionary<int, GameObject> cloudClusterMapping;

    void Awake()
    {
        // The last instance to wake overwrites the static reference. Instance stays null until
        // some Awake runs.
        sharedInstance = this;
        PopulateCloudClusterMapping();
    }
    
    private void PopulateCloudClusterMapping()
    {
        cloudClusterMapping = new Dictionary<int, GameObject>();
        // Needs at least two entries in cloudClusters: index 0 is keyed to level 41 and index 1 to
        // level 61.
        cloudClusterMapping.Add(41, cloudClusters[0]);
        cloudClusterMapping.Add(61, cloudClusters[1]);
    }

    public void AttemptCloudDisperseOnLevel(int currentLevel)
    {
        System.Collections.ArrayList removeList = new System.Collections.ArrayList();//Cant modify while enumerating
        LevelProgressionManager pM = LevelProgressionManager.Instance;
        int currentLevelNode = pM.GetNodeIndexAtLevel(currentLevel);

        foreach (KeyValuePair<int, GameObject> pair in cloudClusterMapping) 
        {
            GameObject cluster = pair.Value;
            int clusterNodeIndex = pM.GetNodeIndexAtLevel(pair.Key);
            if (clusterNodeIndex == currentLevelNode) 
            {
                StartCloudDispersal(cluster);
                StartCoroutine(DelayedDestroyCluster(cluster));
                // The key leaves the map right away, so a repeat call during the 3.5-second delay
                // will not start a second dispersal of the same cluster.
                removeList.Add(pair.Key);
            }
            else if (clusterNodeIndex < currentLevelNode) //Failsafe check in case this gets called multiple times
            {
                Destroy(cluster);
                removeList.Add(pair.Key);
            }
        }
        foreach (int key in removeList) 
        {
            cloudClusterMapping.Remove(key);
        }
    }

    //This method is for instances when our player is skipping ahead a level or two. We should clear skipped clouds
    public void DestroyClustersImmediately(int currentLevel)
    {
        System.Collections.ArrayList removeList = new System.Collections.ArrayList();//Cant modify while enumerating
        LevelProgressionManager pM = LevelProgressionManager.Instance;
        int currentLevelNode = pM.GetNodeIndexAtLevel(currentLevel);
        foreach (KeyValuePair<int, GameObject> pair in cloudClusterMapping) 
        {
            int clusterNodeIndex = pM.GetNodeIndexAtLevel(pair.Key);
            Debug.Log("Cloud cluster key node: " + clusterNodeIndex + " Current level node: " + currentLevelNode);
            // Unlike AttemptCloudDisperseOnLevel, a cluster on the current node is destroyed here
            // at once, without playing its animations.
            if (clusterNodeIndex <= currentLevelNode)
            {
                GameObject cluster = pair.Value;
                Destroy(cluster);
                removeList.Add(pair.Key);
            }
        }
        foreach (int key in removeList) 
        {
            cloudClusterMapping.Remove(key);
        }
    }

    private void StartCloudDispersal(GameObject cloudCluster)
    {
        Animation[] animations = cloudCluster.GetComponentsInChildren<Animation>();
        foreach (Animation anim in animations) 
        {
            anim.Play();
        }
    }

    private IEnumerator DelayedDestroyCluster(GameObject cloudCluster)
    {
        yield return new WaitForSeconds(MAXIMUM_ALLOWED_TIME);
        Destroy(cloudCluster);
    }

}
