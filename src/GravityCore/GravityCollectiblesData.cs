/*
 * Stores the collectibles placed in one level and moves them between a scene and a JSON file in
 * the streaming-assets collectibles folder. Saving takes two steps: SaveGameObjects reads the
 * active GravityCollectible components under the scene object named by REQUIRED_OBJECT into
 * collectiblesData, then SaveData sets the id and writes the file. Loading runs the other way: the
 * static LoadData reads a file into a new instance, then LoadGameObjects or
 * PopulateTransformObject replaces the live collectibles with copies of the stored prefabs.
 * GetIconForData and Clone work only on the in-memory array.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace GravityCore
{
    [Serializable]
    [JsonName("GravityCollectiblesData")]
    public class GravityCollectiblesData
    {
        /// <summary>
        /// Looked up with GameObject.Find, so an active object with this name must exist in the
        /// loaded scene for SaveGameObjects or LoadGameObjects to do anything.
        /// </summary>
        public const string REQUIRED_OBJECT = "CollectiblesHandler";        
        public const string STREAM_PATH = "GCData/CollectiblesData/";
        public const string FILE_EXT = ".json";
        /// <summary>
        /// Builds the stored id from a base id: base id 12 gives id collect_12 and the file
        /// collect_12.json.
        /// </summary>
        public const string FILENAME_FORMAT = "collect_{0}";
        public const string PREFAB_PATH = "Prefabs/Collectibles/";

        /// <summary>
        /// The file name without its extension; SaveData overwrites it and Delete builds the path
        /// from it.
        /// </summary>
        public string id = string.Empty;
        public string description = "Collectibles data";
        /// <summary>
        /// Starts empty, so a fresh instance puts nothing into the scene and has no icon entries.
        /// </summary>
        public CollectibleData[] collectiblesData = new CollectibleData[]{};


        public GravityCollectiblesData()
        {
            
        }

        //----------------------------------------------
        // File Handling public static regular
        //----------------------------------------------
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "GCData/CollectiblesData/";

        /// <summary>
        /// Shared guard for both scene steps: it logs a warning and returns false when the handler
        /// is missing, and the out parameter is then null.
        /// </summary>
        static bool CheckForRequirements(out GameObject gobjObstacleHandler)
        {
            gobjObstacleHandler = GameObject.Find(REQUIRED_OBJECT);
            if (gobjObstacleHandler == null)
            {
                Debug.LogWarning("GravityCollectiblesData:  Cannot find " + REQUIRED_OBJECT);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes collectiblesData as it stands, so call SaveGameObjects first if the file should
        /// match the scene. The id is rebuilt from baseId on every save, so the file name depends
        /// only on the argument.
        /// </summary>
        public void SaveData(string baseId)
        {
            JsonWriterSettings jSettings = new JsonWriterSettings();
            jSettings.PrettyPrint = true;
            jSettings.TypeHintName = "__Type";

            id = string.Format(FILENAME_FORMAT, baseId);

            JsonWriter w = new JsonWriter(BASE_PATH + id + FILE_EXT, jSettings);
            w.Write(this);
            
            // Flushing before closing makes sure the buffered JSON reaches the file.
            w.TextWriter.Flush();
            w.TextWriter.Close();
        }

        /// <summary>
        /// Only refreshes the in-memory array; nothing reaches disk until SaveData is called.
        /// </summary>
        public void SaveGameObjects()
        {
            GameObject collectibleObj;
            if (!CheckForRequirements(out collectibleObj))
            {
                Debug.Log("Problem finding collectible handler");
                return;
            }

            GetContainerDataFromTransformObjects(collectibleObj.transform);
        }

        void GetContainerDataFromTransformObjects(Transform collectibleTransform)
		{
            // Gathers collectibles from the handler's active children in hierarchy order and
            // replaces the whole array, so objects removed from the scene drop out of the next
            // save.
            GravityCollectible[] collectibleObjects = collectibleTransform.GetComponentsInChildren<GravityCollectible>();
            collectiblesData = new CollectibleData[collectibleObjects.Length];

            for (int i = 0; i < collectibleObjects.Length; i++)
            {
                GravityCollectible collectibleObj = collectibleObjects[i];
                // The GameObject name is stored as prefabName, so a renamed scene object has to
                // match a prefab under PREFAB_PATH to load again. Position and rotation are stored
                // in world space, scale in local space.
                CollectibleData data = new CollectibleData()
                {
                    prefabName = collectibleObj.gameObject.name,
                    type = (int)collectibleObj.Type,
                    icon = collectibleObj.Icon,
                    tutorialOjbect = collectibleObj.isTutorialObject,
                    tutorialTag = collectibleObj.tutorialTag,
                    worldPosition = GravityDataUtils.Vector3ToFloat3(collectibleObj.transform.position),
                    worldRotation = GravityDataUtils.QuaternionToFloat4(collectibleObj.transform.rotation),
                    localScale = GravityDataUtils.Vector3ToFloat3(collectibleObj.transform.localScale),
                };
                collectiblesData[i] = data;
            }
        }

        /// <summary>
        /// Removes the file named by data.id, which already carries the collect_ prefix once
        /// SaveData has run.
        /// </summary>
        public static void Delete(GravityCollectiblesData data)
        {
            File.Delete(BASE_PATH + data.id + FILE_EXT);
        }

        //----------------------------------------------
        // File Handling public static
        //----------------------------------------------
        public static GravityCollectiblesData LoadData(string collectiblesID)
        {
            // A level without a collectibles id gets an empty instance and no file is read.
            if (string.IsNullOrEmpty(collectiblesID))
            {
                return new GravityCollectiblesData();
            }

            string jsonRaw = FileManager.LoadAppFile(STREAM_PATH + collectiblesID + FILE_EXT);
            jsonRaw = jsonRaw.Trim();
            
            JsonReaderSettings jSettings = new JsonReaderSettings();
            jSettings.TypeHintName = "__Type";
            JsonReader r = new JsonReader(jsonRaw);
            // A null result is swapped for an empty instance below, so callers get an object
            // whenever the file text could be read.
            GravityCollectiblesData data = r.Deserialize<GravityCollectiblesData>();

            
            if (data == null)
            {
                data = new GravityCollectiblesData();
            }
            
            return data;
        }

        /// <summary>
        /// Does nothing when the handler is missing; otherwise rebuilds the handler's children from
        /// collectiblesData.
        /// </summary>
        public void LoadGameObjects()
        {
            GameObject collectibleObj;
            if (!CheckForRequirements(out collectibleObj))
            {
                return;
            }
            
            PopulateTransformObject(collectibleObj.transform);
        }

        public void PopulateTransformObject(Transform transformCollectibles)
        {
            // Existing collectibles are collected first and destroyed afterwards in reverse order,
            // so the list is never changed while it is being walked.
            GravityCollectible[] existingCollectibless = transformCollectibles.gameObject.GetComponentsInChildren<GravityCollectible>();
            if (existingCollectibless != null)
            {
                List<GameObject> existingToDestroy = new List<GameObject>();

                for (int i = 0; i < existingCollectibless.Length; i++)
                {
                    if (existingCollectibless[i].gameObject.activeSelf == false) // Leave the prefab
                    {
                        continue;
                    }
                    else
                    {
                        existingToDestroy.Add(existingCollectibless[i].gameObject);
                    }
                }

                int count = existingToDestroy.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    UnityEngine.Object.DestroyImmediate(existingToDestroy[i]);
                    existingToDestroy.RemoveAt(i);
                }
            }

            // grab the localscale factor of the entire collectibles to make
            // all the spikes look normal
            Vector3 scaleCurrent = Vector3.one;
            // scaleCurrent is Vector3.one, so scaleInverted is (1, 1, 1) and the parent is held at
            // unit scale while the children are placed.
            Vector3 scaleInverted = new Vector3(1.0f / scaleCurrent.x, 1.0f / scaleCurrent.y, 1.0f);
            Vector3 scaleCollectibles = transformCollectibles.transform.localScale;

            // temporarily clear the scale to add back again
            transformCollectibles.transform.localScale = scaleInverted;

            // Each prefabName must name a prefab in Resources under PREFAB_PATH, because whatever
            // Resources.Load returns is passed straight to Instantiate.
            for (int i = 0; i < collectiblesData.Length; i++)
            {
                GameObject collectibleNew = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH + collectiblesData[i].prefabName));
                collectibleNew.transform.parent = transformCollectibles;

                collectibleNew.name = collectiblesData[i].prefabName;
                // World position and rotation are applied while the parent is at unit scale.
                // Putting the parent's saved scale back afterwards keeps each child's local
                // position, so the world positions scale about the parent.
                collectibleNew.transform.position = GravityDataUtils.Float3ToVector3(collectiblesData[i].worldPosition);
                collectibleNew.transform.rotation = GravityDataUtils.Float4ToQuaternion(collectiblesData[i].worldRotation);
                collectibleNew.transform.localScale = GravityDataUtils.Float3ToVector3(collectiblesData[i].localScale);

                // Only the tutorial settings are written back, and only when the prefab carries a
                // GravityCollectible; type and icon come from the prefab itself.
                GravityCollectible collectObj = collectibleNew.GetComponent<GravityCollectible>();
                if (collectObj != null)
                {
                    collectObj.isTutorialObject = collectiblesData[i].tutorialOjbect;
                    collectObj.tutorialTag = collectiblesData[i].tutorialTag;
                }
            }

            // re-add the local scale
            transformCollectibles.transform.localScale = scaleCollectibles;
        }

        /// <summary>
        /// Return an instance of GravityCollectibleData 
        /// that is a copy of an existing one.
        /// </summary>
        /// <returns></returns>
        public GravityCollectiblesData Clone()
        {
            GravityCollectiblesData data = new GravityCollectiblesData();
            data.id = (string)id.Clone();
            data.description = (string)description.Clone();
            // Array.Clone is shallow, so both instances refer to the same CollectibleData entries.
            data.collectiblesData = (CollectibleData[])collectiblesData.Clone();
            return data;
        }

        /// <summary>
        /// Returns the icon of the first entry whose type equals collectType: for entries of types
        /// 2, 5 and 5, collectType 5 gives the second entry's icon. When nothing matches, the fixed
        /// fallback icon name is returned.
        /// </summary>
        public string GetIconForData(int collectType)
        {
            for (int i = 0; i < collectiblesData.Length; i++)
            {
                if (collectiblesData[i].type == collectType)
                {
                    return collectiblesData[i].icon;
                }
            }
            return "collectmeat";
        }

        /// <summary>
        /// One serialized collectible: its prefab name, the collectible type as an int, its icon
        /// and tutorial settings, and its transform as float arrays converted through
        /// GravityDataUtils.
        /// </summary>
        [Serializable]
        [JsonName("ImpurityData")]
        public class CollectibleData : ICloneable
        {
            public string prefabName;
            public int type;
            public string icon;
            public bool tutorialOjbect;
            public int tutorialTag;
            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            public CollectibleData()
            {
                
            }

            public object Clone()
            {
                CollectibleData data = new CollectibleData()
                {
                    prefabName = (string)prefabName.Clone(),
                    type = type,
                    icon = (string)icon.Clone(),
                    tutorialOjbect = tutorialOjbect,
                    tutorialTag = tutorialTag,
                    worldPosition = worldPosition,
                    worldRotation = worldRotation,
                    localScale = localScale,
                };
                return data;
            }
        }
    }
}
