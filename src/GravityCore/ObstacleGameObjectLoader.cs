/*
 * Loads and saves the obstacle objects kept under the "BlockerHandler" container. There are three
 * kinds: plain blockers, ropes and mud. Loading spawns each kind from prefabs in that order and
 * collects every spawned component in one shared list. Ropes and mud then link to other blockers
 * through that list. Saving reads all GravityBlocker components back and sorts them by concrete
 * type into the three data arrays.
 */
using System.Collections.Generic;

namespace GravityCore
{
    public class ObstacleGameObjectLoader : AbstractGameObjectLoader<GravityObstacleData>
    {
        private ObstacleGameObjectLoader() : base("BlockerHandler") { }

        protected override void InstantiateGameObjects(GravityObstacleData data)
        {
            // Collects every spawned component so that ropes and mud can find their linked objects
            // among all obstacles.
            List<GravityBlocker> blockers = new List<GravityBlocker>();
            for (int i = 0; i < data.obstacleData.Length; i++)
            {
                //Obstacle
                UnityEngine.GameObject mindGameObject =
                    (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Obstacle/ObstructionElements/" + data.obstacleData[i].prefabName));
                mindGameObject.transform.parent = ParentTransform;

                GravityBlocker gravityBlocker = mindGameObject.GetComponent<GravityBlocker>();
                // Position and other settings come from SetObstacleData. This method sets no
                // transform values itself.
                gravityBlocker.SetObstacleData(data.obstacleData[i]);
                blockers.Add(gravityBlocker);
            }

            List<GravityRope> spawnedRopes = new List<GravityRope>();
            for (int i = 0; i < data.ropeData.Length; i++)
            {
                //Obstacle
                UnityEngine.GameObject ropeGameObject =
                    (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Obstacle/ObstructionElements/" + data.ropeData[i].prefabName));
                ropeGameObject.transform.parent = ParentTransform;
                GravityRope gravityRope = ropeGameObject.GetComponent<GravityRope>();
                gravityRope.SetRopeData(data.ropeData[i]);

                blockers.Add(gravityRope);
                spawnedRopes.Add(gravityRope);
            }

            // Linking runs only after all ropes exist, so a rope can target an object spawned
            // after it. When this runs, the list holds obstacles and ropes but no mud yet.
            for (int i = 0; i < spawnedRopes.Count; i++)
            {
                spawnedRopes[i].SetTargetBlocker(blockers);
            }

            List<GravityMud> spawnedMud = new List<GravityMud>();
            for (int i = 0; i < data.mudData.Length; i++)
            {
                //Obstacle
                UnityEngine.GameObject mudGameObject =
                    (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Obstacle/ObstructionElements/" + data.mudData[i].prefabName));
                mudGameObject.transform.parent = ParentTransform;
                GravityMud gravityMud = mudGameObject.GetComponent<GravityMud>();
                gravityMud.SetMudData(data.mudData[i]);

                blockers.Add(gravityMud);
                spawnedMud.Add(gravityMud);
            }

            // Mud links last, when the list holds all three kinds.
            foreach (GravityMud gravityMud in spawnedMud)
            {
                gravityMud.SetMudifiedObject(blockers);
            }
        }

        protected override void GetContainerDataFromTransformObjects(GravityObstacleData data)
        {
            GravityBlocker[] foundBlockers = ParentTransform.GetComponentsInChildren<GravityBlocker>();

            List<ObstacleData> obstacleData = new List<ObstacleData>();
            List<RopeData> ropeData = new List<RopeData>();
            List<MudData> mudData = new List<MudData>();
            for (int i = 0; i < foundBlockers.Length; i++)
            {
                // Rope and mud are tested before the plain branch because both are stored as
                // GravityBlocker. Any other subclass ends up in obstacleData.
                if (foundBlockers[i] is GravityRope)
                {
                    GravityRope rope = foundBlockers[i] as GravityRope;
                    RopeData tempData = rope.GetRopeData();

                    ropeData.Add(tempData);
                }
                else if (foundBlockers[i] is GravityMud)
                {
                    GravityMud m = foundBlockers[i] as GravityMud;
                    MudData tempData = m.GetMudData();

                    mudData.Add(tempData);
                }
                else
                {
                    GravityBlocker blocker = foundBlockers[i];
                    ObstacleData tempData = blocker.GetObstacleData();

                    obstacleData.Add(tempData);
                }
            }

            // Each array is replaced as a whole, so data from an earlier save is discarded.
            data.ropeData = ropeData.ToArray();
            data.mudData = mudData.ToArray();
            data.obstacleData = obstacleData.ToArray();
        }
    }
}
