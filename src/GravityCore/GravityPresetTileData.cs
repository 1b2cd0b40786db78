using UnityEngine;
using System.IO;
using JsonFx.Json;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace GravityCore
{
    /// <summary>
    /// This class will save the level with its gameplay data in disk.
    /// </summary>
    [System.Serializable]
    [JsonName("GravityPresetTileData")]
    public class GravityPresetTileData
    {
        /// <summary>
        /// stream path constant
        /// </summary>
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;

        /// <summary>
        /// stream path constant
        /// </summary>
        public const string STREAM_PATH = "GCData/PresetTileData/";

        /// <summary>
        /// file extension constant
        /// </summary>
        public const string FILE_EXT = ".json";

        /// <summary>
        /// Name of the presetTiles description to save
        /// </summary>
        public const string FILENAME_FORMAT = "tiles_{0}";

        /// <summary>
        /// Object required to write gamedata
        /// </summary>
        public const string REQUIRED_OBJECT = "TileHandler";

        /// <summary>
        /// Prefab path to clone tiles
        /// </summary>
        public const string PREFAB_PATH = "Prefabs/GravityElementsWorld/ref_cube_hex";

        /// <summary>
        /// Prefab path where tiledata instances are stored in resources
        /// </summary>
        public const string TILE_DATA_PATH = "Prefabs/TileDataPrefabs/";

        /// <summary>
        /// Name identifier for current preset level tiles data.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// Export Description
        /// </summary>
        public string description = "Preset Tiles data";

        /// <summary>
        /// Data related to tile items. 
        /// </summary>
        public PresetTileData[] tileData = new PresetTileData[0];

        /// <summary>
        /// Data related to obstacle items. Mind and Mud
        /// </summary>
        public ObstacleData[] obstacleData = new ObstacleData[0];

        #region PUBLIC_METHODS

        private static bool CheckForRequirements(out GameObject gobjObstacleHandler)
        {
            // Looks the handler up by scene name each call, so a renamed or inactive TileHandler
            // makes every save and load a logged no-op.
            gobjObstacleHandler = GameObject.Find(REQUIRED_OBJECT);
            if (gobjObstacleHandler == null)
            {
                Debug.LogError("GravityPresetTileData:  Cannot find TileHandler");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves this preset tile data
        /// </summary>
        /// <param name="baseId"></param>
        public void SaveData(string baseId)
        {
            JsonWriterSettings settings = new JsonWriterSettings();
            settings.PrettyPrint = true;
            settings.TypeHintName = "__Type";

            // The stored id carries the "tiles_" prefix, so Delete and later loads must be given
            // this prefixed id rather than the raw baseId.
            this.id = string.Format(FILENAME_FORMAT, baseId);

            // Writes under Application.dataPath/StreamingAssets, a folder only writable from the
            // editor or a desktop build, while LoadData reads through FileManager using
            // STREAM_PATH alone.
            JsonWriter jwWriter = new JsonWriter(BASE_PATH + id + FILE_EXT, settings);
            jwWriter.Write(this);
            // Flush before Close so the pretty-printed JSON reaches disk in full.
            jwWriter.TextWriter.Flush();
            jwWriter.TextWriter.Close();
        }

        /// <summary>
        /// Save the loaded data as a basis for the new level
        /// </summary>
        public void SaveGameObjects()
        {
            GameObject gobjObstacleHandler;
            if (!CheckForRequirements(out gobjObstacleHandler))
            {
                Debug.Log("Problem finding gameobject TileHandler");
                return;
            }

            // Fills tileData from the scene but writes nothing; call SaveData afterwards to
            // persist it.
            GetContainerDataFromTransformObjects(gobjObstacleHandler.transform);
        }

        /// <summary>
        /// Gets the transform tiles container and convert it to serializable
        /// data
        /// </summary>
        /// <param name="tileTransform"></param>
        private void GetContainerDataFromTransformObjects(Transform tileTransform)
        {
            GravityTile[] tiles = tileTransform.GetComponentsInChildren<GravityTile>();
            // Sized to every tile found, inactive ones included, so skipped tiles leave null slots
            // at their indices.
            tileData = new PresetTileData[tiles.Length];

            for (int i = 0; i < tiles.Length; i++)
            {
                GravityTile tile = tiles[i];
                //Safe file check to insert default data
                if (!tile.gameObject.activeSelf)
                {
                    continue;
                }
                // Tiles whose data reference was lost get their preset data again by DataName
                // before its name is read.
                if (tile.Data == null || tile.Data.gameObject == null)
                {
                    tile.Data = TileDataHandler.Instance.GetPresetData(tile.DataName);
                }

                PresetTileData presetTile = new PresetTileData
                {
                    tileDataName = tile.Data.gameObject.name,
                    worldPosition = GravityDataUtils.Vector3ToFloat3(tile.transform.position),
                    worldRotation = GravityDataUtils.QuaternionToFloat4(tile.transform.rotation),
                    localScale = GravityDataUtils.Vector3ToFloat3(tile.transform.localScale),
                    kinematic = tile.Body.isKinematic || tile.Kinematic,
                    isTutorialObject = tile.isTutorialObject,
                    randomize = tile.randomizeCube,
                    tutorialTag = tile.tutorialTag,
                    tutorialHandIndex = tile.tutorialHandIndex,
                    balanceControlled = tile.balanceControlled
                };

                tileData[i] = presetTile;
            }
        }

        /// <summary>
        /// Remove the specified data from repository
        /// </summary>
        /// <param name="data"></param>
        public static void Delete(GravityPresetTileData data)
        {
            File.Delete(BASE_PATH + data.id + FILE_EXT);
        }

        #endregion

        #region STATIC_METHODS

        /// <summary>
        /// Load the data reference from file and returns the deserialized instance
        /// </summary>
        /// <param name="presetTilesID"></param>
        /// <returns></returns>
        public static GravityPresetTileData LoadData(string presetTilesID)
        {
            //Safe evaluation
            if (string.IsNullOrEmpty(presetTilesID))
            {
                // A null or empty id yields an empty instance with zero tiles and obstacles
                // instead of a file lookup.
                return new GravityPresetTileData();
            }

            string path = STREAM_PATH + presetTilesID + FILE_EXT;
            GravityPresetTileData ret;
            string dataString = FileManager.LoadAppFile (path);
            // Trimmed so leading or trailing whitespace in the file does not upset the JSON
            // reader.
            dataString = dataString.Trim ();

            JsonReaderSettings inSettings = new JsonReaderSettings ();
            inSettings.TypeHintName = "__Type";
            JsonReader reader = new JsonReader (dataString);
            ret = reader.Deserialize<GravityPresetTileData> ();
            //Safe evaluation
            if (ret == null)
            {
                // An empty or "null" document yields an empty instance, so callers never see null
                // here.
                ret = new GravityPresetTileData();
            }

            return ret;
        }

        /// <summary>
        /// Populate all the current loaded data into level
        /// </summary>
        public void LoadGameObjects()
        {
            GameObject gobjObstacleHandler;
            if (!CheckForRequirements(out gobjObstacleHandler))
            {
                return;
            }

            PopulateTransformObject(gobjObstacleHandler.transform);
        }

        /// <summary>
        /// Populate the tiles container with the current tile data
        /// </summary>
        /// <param name="transformTiles"></param>
        public void PopulateTransformObject(Transform transformTiles)
        {
            // Walks children from last to first because DestroyImmediate shifts the indices of
            // later children.
            int count = transformTiles.childCount;

            while (count > 0)
            {
                count--;

                GameObject childGameObject = transformTiles.GetChild(count).gameObject;

                // Children whose name holds "ref" are kept, including the reference prefab;
                // everything else is destroyed before rebuilding.
                if (!childGameObject.name.Contains("ref"))
                {
                    UnityEngine.Object.DestroyImmediate(childGameObject);
                }
            }

            // Each tile is named with its array index, so the order of tileData decides the names;
            // a null slot here throws.
            for (int i = 0; i < tileData.Length; i++)
            {
                GameObject tileGameObject = InsertNewTile(transformTiles,
                                                          tileData[i].tileDataName,
                                                          i.ToString(),
                                                          tileData[i].isTutorialObject,
                                                          tileData[i].kinematic,
                                                          tileData[i].randomize,
                                                          tileData[i].tutorialTag,
                                                          tileData[i].tutorialHandIndex,
                                                          tileData[i].balanceControlled);
                // Transforms are applied after InsertNewTile has parented and initialised the
                // tile, overriding the prefab's placement.
                tileGameObject.transform.position = GravityDataUtils.Float3ToVector3(tileData[i].worldPosition);
                tileGameObject.transform.rotation = GravityDataUtils.Float4ToQuaternion(tileData[i].worldRotation);
                tileGameObject.transform.localScale = GravityDataUtils.Float3ToVector3(tileData[i].localScale);
            }
        }

        /// <summary>
        /// Insert a new tile in the container transform, deployed from prefab.
        /// </summary>
        /// <param name="transformTiles"></param>
        /// <param name="tileName"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        public static GameObject InsertNewTile(Transform transformTiles, string tileName, string suffix = "", bool isTutorialObject = false, bool isKinematic = false, bool randomize = false, int tutorialTag = (int)TutorialTagTypes.NONE, int tutorialHandIndex = 0, bool balanceControlled = false)
        {
            // Every tile starts from the same prefab; its data, not the prefab, sets the tile
            // type.
            GameObject tileGameObject = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH)));
            // Assigning parent keeps the world transform, so the caller must set position,
            // rotation and scale afterwards.
            tileGameObject.transform.parent = transformTiles;
            tileGameObject.SetActive(true);
            tileGameObject.name = string.Format("tile_{0}_{1}", tileName, suffix);

            //In order to save the data of the scene, we have to change this to false.
            GravityTile gravityTile =  tileGameObject.GetComponent<GravityTile>();
            gravityTile.Kinematic = isKinematic;
            // The rigidbody is always made non-kinematic, and the saved flag lives only in
            // Kinematic; saving ORs both back together.
            gravityTile.Body.isKinematic = false;
                        gravityTile.isTutorialObject = isTutorialObject;
            gravityTile.randomizeCube = randomize;
            gravityTile.tutorialTag = tutorialTag;
            gravityTile.tutorialHandIndex = tutorialHandIndex;
            gravityTile.balanceControlled = balanceControlled;
            gravityTile.InitializeGravityElement();

            // Balance-controlled tiles never get random data, even when randomize is set.
            if (randomize && !balanceControlled)
            {
                gravityTile.Data = TileDataHandler.Instance.GetRandomData();
            }
            else
            {
                //In case is any special cube type
                GameObject inputObject = GameObject.Find(tileName);

                if (inputObject == null)
                {
                    //In case is a normal piece
                    TileData data = TileDataHandler.Instance.GetData (tileName);
                    if (data == null)
                    {
                        // Unknown tile names fall back to random data instead of leaving Data
                        // null.
                        data = TileDataHandler.Instance.GetRandomData();
                    }
                    gravityTile.Data = data;
                }
                else
                {
                    gravityTile.Data = inputObject.GetComponent<TileData>();
                }
            }
            return tileGameObject;
        }

        #endregion

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public GravityPresetTileData Clone()
        {
            // The arrays are shared, not copied, so editing tiles in the clone changes the source.
            return new GravityPresetTileData
            {
                id = (string)this.id.Clone(),
                description = (string)this.description.Clone(),
                tileData = this.tileData,
                obstacleData = this.obstacleData
            };
        }

        /// <summary>
        /// get tile data list from resources
        /// </summary>
        /// <returns>The tile data list.</returns>
        public static string[] GetTileDataList()
        {
            // Loads every asset under the folder and keeps only names containing "tiledata_"; the
            // array above is never filled.
            UnityEngine.Object[] tileDatas = Resources.LoadAll(TILE_DATA_PATH);
            string[] tileDataStr = new string[tileDatas.Length];
            List<string> completedList = new List<string>();
            for (int i = 0; i < tileDatas.Length; i++)
            {
                string cachedname = tileDatas[i].name;
                if (cachedname.Contains ("tiledata_"))
                {
                    completedList.Add (cachedname);
                }
            }
            return completedList.ToArray();
        }

        #region INNER_CLASSES

        /// <summary>
        /// Class that contains gravity tile data to initialize related cubes
        /// </summary>
        [System.Serializable]
        [JsonName("PresetTileData")]
        public class PresetTileData : ICloneable
        {
            /// <summary>
            /// Reference name for defined tile data
            /// </summary>
            public string tileDataName;  

            /// <summary>
            /// Global VECTOR3 position
            /// </summary>
            public float[] worldPosition;

            /// <summary>
            /// Global VECTOR3 rotation
            /// </summary>
            public float[] worldRotation;

            /// <summary>
            /// Preset local scale vector
            /// </summary>
            public float[] localScale;

            /// <summary>
            /// Flag for initialize rigidbody with Kinematic enabled
            /// </summary>
            public bool kinematic;

            /// <summary>
            /// Flag for assign a custom color for this cube type
            /// </summary>
            public bool isTutorialObject;

            /// <summary>
            /// variable that decides if this cube should be initialize a random color
            /// </summary>
            public bool randomize;
           
            /// <summary>
            /// Variable that the tutorial shows wich tag is
            /// </summary>
            public int tutorialTag = (int)TutorialTagTypes.NONE;

            /// <summary>
            /// Variable that indicates which hand cubeImage will be used as an indicator in the tutorial
            /// </summary>
            public int tutorialHandIndex;

            /// <summary>
            /// marks the cube to be controlled by the balance paddle
            /// </summary>
            public bool balanceControlled;

            #region ICloneable implementation

            /// <summary>
            /// Clone this instance.
            /// </summary>
            public object Clone()
            {
                // A null array or name throws.
                return new PresetTileData
                {
                    tileDataName = (string)this.tileDataName.Clone(),
                    worldPosition = (float[])this.worldPosition.Clone(),
                    worldRotation = (float[])this.worldRotation.Clone(),
                    localScale = (float[])this.localScale.Clone(),
                    kinematic = this.kinematic,
                    isTutorialObject = this.isTutorialObject,
                    randomize = this.randomize,
                    tutorialTag = this.tutorialTag,
                    tutorialHandIndex = this.tutorialHandIndex,
                    balanceControlled = this.balanceControlled
                };
            }

            #endregion
        }

        /// <summary>
        /// Class that contains gravity Obstacle data to initialize related app
        /// environment obstacles
        /// </summary>
        [System.Serializable]
        [JsonName("ObstacleData")]
        public class ObstacleData : ICloneable
        {
            /// <summary>
            /// NA: Only for serialization
            /// </summary>
            public int type;

            /// <summary>
            /// NA: Only for serialization
            /// </summary>
            public string prefabName;

            /// <summary>
            /// NA: Only for serialization
            /// </summary>
            public int startHitPoints;

            /// <summary>
            /// Vector 3 position for GravityObstacle
            /// </summary>
            public float[] worldPosition;

            /// <summary>
            /// Rotation for GravityObstacle
            /// </summary>
            public float[] worldRotation;

            /// <summary>
            /// Local Scale Vector. Its needed for individual gameObjects
            /// </summary>
            public float[] localScale;

            /// <summary>
            /// Evaluate local flag to decide if GuavityObstalce has kinematic enabled
            /// </summary>
            public bool kinematic;

            #region ICloneable implementation

            /// <summary>
            /// Creates a new object that is copy of the current instance.
            /// </summary>
            public object Clone()
            {
                // The position, rotation and scale arrays are shared with the source, unlike
                // PresetTileData.Clone.
                return new ObstacleData
                {
                    type = this.type,
                    prefabName = (string)this.prefabName.Clone(),
                    startHitPoints = this.startHitPoints,
                    worldPosition = this.worldPosition,
                    worldRotation = this.worldRotation,
                    localScale = this.localScale,
                    kinematic = this.kinematic
                    
                };
            }

            #endregion
        }

        #endregion
    }

}
