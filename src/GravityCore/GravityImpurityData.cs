/*
 * Stores the impurities placed in one level, each with a prefab name, hit points and a transform,
 * and moves them between a scene and a JSON file in the streaming-assets impurities folder.
 * SaveGameObjects reads the active GravityImpurity components under the scene object named by
 * REQUIRED_OBJECT into impurityData, then SaveData names and writes the file. The static LoadData
 * returns a filled or an empty instance. LoadGameObjects or PopulateTransformObject clears the
 * handler's children and rebuilds them from the stored prefabs.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.IO;

namespace GravityCore
{
    [Serializable]
    [JsonName("GravityImpurityData")]
    public class GravityImpurityData
    {
        public const string STREAM_PATH = "GCData/ImpuritiesData/";
        public const string FILE_EXT = ".json";
        /// <summary>
        /// Base id 12 becomes the id impurity_12 and the file impurity_12.json.
        /// </summary>
        public const string FILENAME_FORMAT = "impurity_{0}";
        public const string REQUIRED_OBJECT = "ImpuritiesHandler";
        public const string PREFAB_PATH = "Prefabs/GravityElementsWorld/";

        public string id = string.Empty;
        public string description = "Impurity data";
        public ImpurityData[] impurityData = new ImpurityData[] {};		


        public GravityImpurityData()
        {
            
        }

        //----------------------------------------------
        // File Handling public static regular
        //----------------------------------------------
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "GCData/ImpuritiesData/";

        /// <summary>
        /// Returns false and logs a warning when no active object has the handler name; both scene
        /// steps stop at that point.
        /// </summary>
        static bool CheckForRequirements(out GameObject gobjObstacleHandler)
        {
            gobjObstacleHandler = GameObject.Find(REQUIRED_OBJECT);
            if (gobjObstacleHandler == null)
            {
                Debug.LogWarning("GravityImpurityData:  Cannot find " + REQUIRED_OBJECT + " for impurities");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes impurityData as it stands, so run SaveGameObjects first to capture the scene. The
        /// id is overwritten from baseId on every save.
        /// </summary>
        public void SaveData(string baseId)
        {
            JsonWriterSettings jSettings = new JsonWriterSettings();
            jSettings.PrettyPrint = true;
            jSettings.TypeHintName = "__Type";

            id = string.Format(FILENAME_FORMAT, baseId);

            JsonWriter w = new JsonWriter(BASE_PATH + id + FILE_EXT, jSettings);
            w.Write(this);
            
            w.TextWriter.Flush();
            w.TextWriter.Close();
        }

        public void SaveGameObjects()
        {
            GameObject impurityObj;
            if (!CheckForRequirements(out impurityObj))
            {
                Debug.Log("Problem finding impurity handler");
                return;
            }

            GetContainerDataFromTransformObjects(impurityObj.transform);
        }

        void GetContainerDataFromTransformObjects(Transform impurityTransform)
		{
            // The array is replaced with one entry for each active GravityImpurity under the
            // handler, so removed objects drop out of the next save.
            GravityImpurity[] impurityObjects = impurityTransform.GetComponentsInChildren<GravityImpurity>();
            impurityData = new ImpurityData[impurityObjects.Length];

            for (int i = 0; i < impurityObjects.Length; i++)
            {
                GravityImpurity impurity = impurityObjects[i];
                // Both current and maximum hit points are kept, so a damaged impurity reloads with
                // the same damage; the object name is stored as the prefab to load.
                ImpurityData data = new ImpurityData()
                {
                    prefabName = impurity.gameObject.name,
                    startHitPoints = impurity.CurrentHP,
                    maxHitPoints = impurity.MaxHP,
                    worldPosition = GravityDataUtils.Vector3ToFloat3(impurity.transform.position),
                    worldRotation = GravityDataUtils.QuaternionToFloat4(impurity.transform.rotation),
                    localScale  = GravityDataUtils.Vector3ToFloat3(impurity.transform.localScale),
                };
                impurityData[i] = data;
            }
        }

		public static void Delete(GravityImpurityData data)
		{
			File.Delete(BASE_PATH + data.id + FILE_EXT);
		}

        //----------------------------------------------
        // File Handling public static
        //----------------------------------------------
        public static GravityImpurityData LoadData(string impuritiesID)
        {
            // No impurity id means no impurities: an empty instance comes back and no file is
            // read.
            if (string.IsNullOrEmpty(impuritiesID))
            {
                return new GravityImpurityData();
            }

            string jsonRaw = FileManager.LoadAppFile(STREAM_PATH + impuritiesID + FILE_EXT);
            jsonRaw = jsonRaw.Trim();
            
            JsonReaderSettings jSettings = new JsonReaderSettings();
            jSettings.TypeHintName = "__Type";
            JsonReader r = new JsonReader(jsonRaw);
            GravityImpurityData data = r.Deserialize<GravityImpurityData>();

            
            // A failed deserialize still gives callers an empty instance rather than null.
            if (data == null)
            {
                data = new GravityImpurityData();
            }
            
            return data;
        }

        public void LoadGameObjects()
        {
            GameObject impurityObj;
            if (!CheckForRequirements(out impurityObj))
            {
                return;
            }
            
            PopulateTransformObject(impurityObj.transform);
        }

        public void PopulateTransformObject(Transform transformImpurities)
        {
            // Every child of the handler is destroyed, impurity or not. The count is taken first
            // and child 0 is removed each pass, because DestroyImmediate detaches it at once and
            // the next child moves to index 0.
            int count = transformImpurities.childCount;
            for (int i = 0; i < count; i++)
            {
                UnityEngine.Object.DestroyImmediate(transformImpurities.GetChild(0).gameObject);
            }

            // grab the localscale factor of the entire impurities to make
            // all the spikes look normal
            Vector3 scaleCurrent = Vector3.one;
            // Since scaleCurrent is Vector3.one, the parent is set to unit scale while the new
            // children are placed.
            Vector3 scaleInverted = new Vector3(1.0f / scaleCurrent.x, 1.0f / scaleCurrent.y, 1.0f);
            Vector3 scaleImpurities = transformImpurities.transform.localScale;

            // temporarily clear the scale to add back again
            transformImpurities.transform.localScale = scaleInverted;            

            for (int i = 0; i < impurityData.Length; i++)
			{
                // Each prefabName must name a prefab in Resources under PREFAB_PATH, because the
                // result of Resources.Load is instantiated directly.
                GameObject impurityNew = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH + impurityData[i].prefabName));
                impurityNew.transform.parent = transformImpurities;

                impurityNew.name = impurityData[i].prefabName;
                // The world position and rotation are restored while the parent is at unit scale;
                // the world position is set again once the parent's saved scale is put back.
                impurityNew.transform.position = GravityDataUtils.Float3ToVector3(impurityData[i].worldPosition);
                impurityNew.transform.rotation = GravityDataUtils.Float4ToQuaternion(impurityData[i].worldRotation);
                impurityNew.transform.localScale = GravityDataUtils.Float3ToVector3(impurityData[i].localScale);

                // The prefab must carry a GravityImpurity, since its hit points are set without a
                // null check; MaxHP is assigned before CurrentHP.
                GravityImpurity impurity = impurityNew.GetComponent<GravityImpurity>();
                impurity.MaxHP = impurityData[i].maxHitPoints;
                impurity.CurrentHP = impurityData[i].startHitPoints;
			}

            // re-add the local scale
            transformImpurities.transform.localScale = scaleImpurities;

            // Child i is the impurity built from entry i, because every earlier child was
            // destroyed and the new ones were added in order.
            for (int i = 0; i < impurityData.Length; i++)
            {
                transformImpurities.GetChild(i).position = GravityDataUtils.Float3ToVector3(impurityData[i].worldPosition);
            }
        }

        /// <summary>
        /// Return an instance of GravityImpurityData 
        /// that is a copy of an existing one.
        /// </summary>
        /// <returns></returns>
        public GravityImpurityData Clone()
        {
            GravityImpurityData data = new GravityImpurityData();
            data.id = (string)id.Clone();
            data.description = (string)description.Clone();
            // A shallow array copy: both instances refer to the same ImpurityData entries.
            data.impurityData = (ImpurityData[])impurityData.Clone();
            return data;
        }

        [Serializable]
        [JsonName("ImpurityData")]
        public class ImpurityData : ICloneable
        {
            public string prefabName;
            public int startHitPoints;
            public int maxHitPoints;
            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            public ImpurityData()
            {
                
            }

            public object Clone()
            {
                ImpurityData data = new ImpurityData()
                {
                    prefabName = (string)prefabName.Clone(),
                    startHitPoints = startHitPoints,
                    maxHitPoints = maxHitPoints,
                    worldPosition = worldPosition,
                    worldRotation = worldRotation,
                    localScale = localScale,
                };
                return data;
            }
        }
    }
}
