/*
 * Converts a level's physical layout to and from JSON, and to and from GameObjects. The layout
 * covers box walls, polygon walls, plain sprites, other objects and spawn areas. Loading goes from
 * a JSON file through LoadData into this object, and then through LoadGameObjects and
 * PopulateTransformObject into children of the scene objects "WallContainer" and "SpawnContainer".
 * Saving goes the other way: SaveGameObjects reads those children back into the arrays, and
 * SaveData writes the JSON. Rebuilding the scene destroys the containers' existing children first,
 * and it sets GravityElementHandler.LOWEST_Y from the lowest rebuilt child.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.IO;

namespace GravityCore
{
    [System.Serializable]
    [JsonName("ContainerData")]
    public class GravityPhysicalData
    {
        /// <summary>
        /// Absolute folder under Application.dataPath that SaveData writes to and Delete removes
        /// from; reading goes through the relative STREAM_PATH instead.
        /// </summary>
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/GCData/ContainerData/";
        private const string BG_SORTINGLAYER = "Background";
        public const string STREAM_PATH = "GCData/ContainerData/";
        public const string FILE_EXT = ".json";
        /// <summary>
        /// Turns a background number into a file stem, e.g. 12 gives "physical_12", which LoadData
        /// reads from "GCData/ContainerData/physical_12.json".
        /// </summary>
        public const string FILENAME_FORMAT = "physical_{0}";
        public const string PREFAB_ELEMENTS_PATH = "Prefabs/Backgrounds/BG_Elements/";

        public static string TEXTURE_PATH = "Textures/Backgrounds/";

        /// <summary>
        /// Set by SaveData to the file stem, e.g. "physical_12"; Delete builds the file path from
        /// it.
        /// </summary>
        public string id = string.Empty;
        public string bgTextureName = string.Empty;
        public string atlas1 = string.Empty;
        public string atlas2 = string.Empty;

        /// <summary>
        /// Numeric part of the file stem; it is filled by LoadData and SaveData from the name, not
        /// copied from the file body.
        /// </summary>
        int baseId = 0;
        public int BaseId
        {
            get { return baseId; }
            set { baseId = value; }
        }
        /// <summary>
        /// Each list starts empty rather than null, so the loops in PopulateTransformObject and the
        /// array clones in Clone work on a fresh instance.
        /// </summary>
        public WallData[] wallData = new WallData[0];
        public PolygonData[] polygonData = new PolygonData[0];
        public SpriteData[] spriteData = new SpriteData[0];
        public SpawnArea[] spawnArea = new SpawnArea[0];
        public ObjectData[] objectData = new ObjectData[0]; 

        public static GravityPhysicalData LoadData(int backgroundID)
        {
            // E.g. backgroundID 7 becomes "physical_7", which goes on to the string overload.
            string containerFileName = string.Format(FILENAME_FORMAT, backgroundID);
            return GravityPhysicalData.LoadData(containerFileName);
        }
        public static GravityPhysicalData LoadData(string containerFileName)
        {
            // A null or empty name returns a default instance with BaseId 0 and reads no file.
            if (string.IsNullOrEmpty(containerFileName)) return new GravityPhysicalData();

            string data = FileManager.LoadAppFile(STREAM_PATH + containerFileName + FILE_EXT);
            data = data.Trim();
            JsonReaderSettings settings = new JsonReaderSettings();
            settings.TypeHintName = "__Type";
            JsonReader reader = new JsonReader(data);
            // If the text deserializes to null, a default instance takes its place below, so
            // callers never receive null from here.
            GravityPhysicalData containerData = reader.Deserialize<GravityPhysicalData>();
            if (containerData == null) containerData = new GravityPhysicalData();

            // Strips the prefix to get the number back, e.g. "physical_7" gives 7; int.Parse
            // throws if what remains is not an integer.
            string baseId = containerFileName.Replace("physical_", string.Empty);
            containerData.BaseId = int.Parse(baseId);

            return containerData;
        }

        /// <summary>
        /// Rebuilds the scene from this data, and does nothing (apart from the warning) if either
        /// container is missing.
        /// </summary>
        public void LoadGameObjects()
        {
            GameObject gobjWall;
            GameObject gobjSpawn;
            if (!CheckForRequirements(out gobjWall, out gobjSpawn)) return;
            this.PopulateTransformObject(gobjWall.transform, gobjSpawn.transform);
        }
        /// <summary>
        /// Shared by load and save; GameObject.Find matches active objects by name, and both
        /// containers must be found before any child is touched.
        /// </summary>
        static bool CheckForRequirements(out GameObject gobjWall, out GameObject gobjSpawn)
        {
            gobjWall = GameObject.Find("WallContainer");
            gobjSpawn = GameObject.Find("SpawnContainer");
            if (gobjWall == null || gobjSpawn == null)
            {
                Debug.LogWarning("PhysicsPhysicalData:  Both 'WallContainer', 'SpawnContainer' and  should exist in order to continue operation");
                return false;
            }
            return true;
        }

        /// <summary>
        /// baseId must be an integer string such as "12"; it sets BaseId to 12 and id to
        /// "physical_12", then writes pretty-printed JSON with "__Type" type hints to BASE_PATH +
        /// "physical_12.json".
        /// </summary>
        public void SaveData(string baseId)
        {
            JsonWriterSettings settings = new JsonWriterSettings();
            settings.PrettyPrint = true;
            settings.TypeHintName = "__Type";
            this.baseId = int.Parse(baseId);
            id = string.Format(FILENAME_FORMAT, baseId);
            JsonWriter writer = new JsonWriter(BASE_PATH + id + FILE_EXT, settings);
            writer.Write(this);
            // Flushing before Close makes sure the buffered JSON reaches the file.
            writer.TextWriter.Flush();
            writer.TextWriter.Close();
        }

        /// <summary>
        /// Captures the current scene into this object's arrays; SaveData must be called afterwards
        /// to persist them.
        /// </summary>
        public void SaveGameObjects()
        {
            GameObject gobjWall;
            GameObject gobjSpawn;
            if (!CheckForRequirements(out gobjWall, out gobjSpawn)) return;
            this.GetContainerDataFromTransformObjects(gobjWall.transform, gobjSpawn.transform);
        }

        /// <summary>
        /// Deletes the file named by data.id, so id has to be set, for example by SaveData or from
        /// the loaded JSON.
        /// </summary>
        public static void Delete(GravityPhysicalData data)
        {
            File.Delete(BASE_PATH + data.id + FILE_EXT);
        }

        /// <summary>
        /// Replaces all five data arrays with what is currently in the scene. Walls, polygons,
        /// sprites and objects come only from direct children of the wall container, whereas spawn
        /// areas come from every SpawnPoint found by GetComponentsInChildren under the spawn
        /// container.
        /// </summary>
        private void GetContainerDataFromTransformObjects(Transform transformWallObject, Transform transformSpawnObject)
        {
            List<Transform> transformWallList = new List<Transform>();
            for (int n = 0; n < transformWallObject.childCount; ++n)
            {
                transformWallList.Add(transformWallObject.GetChild(n).GetComponent<Transform>());
            }
            List<WallData> wallData = new List<WallData>();
            List<PolygonData> polyData = new List<PolygonData>();
            List<SpriteData> spriteData = new List<SpriteData>();
            List<ObjectData> objectData = new List<ObjectData>();

            // Atlas names come from the container's GravityBgData when it has one; otherwise the
            // current atlas1 and atlas2 are kept.
            GravityBgData gravityBgData = transformWallObject.gameObject.GetComponent<GravityBgData>();
            if (gravityBgData != null)
            {
                this.atlas1 = gravityBgData.atlas1;
                this.atlas2 = gravityBgData.atlas2;
            }

            for (int n = 0; n < transformWallList.Count; ++n)
            {
                Transform transformWall = transformWallList[n];
                // The checks run in a fixed order, so a child with a BoxCollider2D is stored as a
                // box wall even if it also has a polygon collider or a renderer. Only children
                // with no box collider, polygon collider or SpriteRenderer become ObjectData.
                if (transformWall.GetComponent<BoxCollider2D>() != null)    //  BOX Wall
                {
                    BoxCollider2D boxCol = transformWall.GetComponent<BoxCollider2D>();
                    SpriteRenderer sr = transformWall.GetComponent<SpriteRenderer>();

                    WallData wd = new WallData()
                    {
                        name = transformWall.gameObject.name,
                        worldPosition = GravityDataUtils.Vector3ToFloat3(boxCol.transform.position),
                        textureName = (sr == null) ? string.Empty : sr.sprite.name,
                        orderInLayer = (sr == null) ? 0 : sr.sortingOrder,
                        worldRotation = GravityDataUtils.QuaternionToFloat4(boxCol.transform.rotation),
                        localScale = GravityDataUtils.Vector3ToFloat3(boxCol.transform.localScale),
                        boxCenter = GravityDataUtils.Vector2ToFloat2(boxCol.center),
                        boxSize = GravityDataUtils.Vector2ToFloat2(boxCol.size)
                    };
                    wallData.Add(wd);
                }
                else if (transformWall.GetComponent<PolygonCollider2D>() != null)   //  Poly Wall
                {
                    PolygonCollider2D polyCol = transformWall.GetComponent<PolygonCollider2D>();
                    SpriteRenderer sr = transformWall.GetComponent<SpriteRenderer>();

                    PolygonData pd = new PolygonData()
                    {
                        name = transformWall.gameObject.name,
                        worldPosition = GravityDataUtils.Vector3ToFloat3(polyCol.transform.position),
                        textureName = (sr == null || sr.sprite == null) ? string.Empty : sr.sprite.name,
                        orderInLayer = (sr == null) ? 0 : sr.sortingOrder,
                        worldRotation = GravityDataUtils.QuaternionToFloat4(polyCol.transform.rotation),
                        localScale = GravityDataUtils.Vector3ToFloat3(polyCol.transform.localScale),
                        points = GravityDataUtils.Vector2ArrayToFloat2Array(polyCol.points),                        
                    };
                    polyData.Add(pd);
                }
                else if (transformWall.GetComponent<SpriteRenderer>() != null)  //  Sprite wall
                {
                    SpriteRenderer sr = transformWall.GetComponent<SpriteRenderer>();                    

                    SpriteData sd = new SpriteData()
                    {
                        name = transformWall.gameObject.name,
                        worldPosition = GravityDataUtils.Vector3ToFloat3(sr.transform.position),
                        textureName = (sr == null || sr.sprite == null) ? string.Empty : sr.sprite.name,
                        layerName = (sr == null) ? BG_SORTINGLAYER : sr.sortingLayerName,
                        orderInLayer = (sr == null) ? 0 : sr.sortingOrder,
                        worldRotation = GravityDataUtils.QuaternionToFloat4(sr.transform.rotation),
                        localScale = GravityDataUtils.Vector3ToFloat3(sr.transform.localScale),
                    };
                    spriteData.Add(sd);
                }
                else
                {
                    ObjectData objData = new ObjectData()
                    {
                        name = transformWall.gameObject.name,
                        worldPosition = GravityDataUtils.Vector3ToFloat3(transformWall.position),
                        worldRotation = GravityDataUtils.QuaternionToFloat4(transformWall.rotation),
                        localScale = GravityDataUtils.Vector3ToFloat3(transformWall.localScale),
                    };
                    objectData.Add(objData);
                }
            }

            // The lists are turned into arrays only after the loop, so the old arrays are fully
            // replaced even when a category ends up empty.
            this.wallData = wallData.ToArray();
            this.polygonData = polyData.ToArray();
            this.spriteData = spriteData.ToArray();
            this.objectData = objectData.ToArray();


            SpawnPoint[] spawnList = transformSpawnObject.GetComponentsInChildren<SpawnPoint>();
            spawnArea = new SpawnArea[spawnList.Length];
            for (int n = 0; n < spawnList.Length; ++n)
            {
                SpawnArea sa = new SpawnArea()
                {
                    name = spawnList[n].gameObject.name,
                    point1Position = GravityDataUtils.Vector3ToFloat3(spawnList[n].spawnCorner1.transform.position),
                    point2Position = GravityDataUtils.Vector3ToFloat3(spawnList[n].spawnCorner2.transform.position)
                };
                spawnArea[n] = sa;
            }
        }

        /// <summary>
        /// Clears both containers and recreates their children from the arrays. Both containers are
        /// held at unit scale during this work, and their original scales are restored at the end.
        /// </summary>
        public void PopulateTransformObject(Transform transformWallObject, Transform transformSpawnObject)
        {
            // Always removing child 0 works because DestroyImmediate lowers childCount at once;
            // the loop ends when no children remain.
            while (transformWallObject.childCount > 0)
            {
                GameObject.DestroyImmediate(transformWallObject.GetChild(0).gameObject);
            }

            Vector3 assetsize = Vector3.one;
            // Because assetsize is (1,1,1), inverseAssetSize is also (1,1,1), so both containers
            // sit at unit scale while child positions and scales are assigned.
            Vector3 inverseAssetSize = new Vector3((1f / assetsize.x), (1f / assetsize.y), 1f);
            Vector3 originalWallScale = transformWallObject.transform.localScale;
            Vector3 originalSpawnWallScale = transformSpawnObject.transform.localScale;
            transformWallObject.transform.localScale = inverseAssetSize;
            transformSpawnObject.transform.localScale = inverseAssetSize;

            GravityBgData gravityBgData = transformWallObject.gameObject.GetComponent<GravityBgData>();
            if (gravityBgData != null)
            {
                gravityBgData.atlas1 = this.atlas1;
                gravityBgData.atlas2 = this.atlas2;
            }

            // Tracks the lowest local y among the rebuilt walls, polygons and sprites, starting at
            // 1. E.g. children at y 3, -2 and 0.5 give -2; if every child is above 1, the value
            // stays 1.
            float level = 1;
            Sprite[] sprite = Resources.LoadAll<Sprite>(TEXTURE_PATH + this.atlas1);
            Dictionary<string, Sprite> spriteDictionary = new Dictionary<string, Sprite>();
            spriteDictionary.Clear();
            // Sprites are keyed by name, and the first one seen wins, so a name found in both
            // atlases resolves to the atlas1 sprite.
            for (int n = 0; n < sprite.Length; ++n)
            {
                if (!spriteDictionary.ContainsKey(sprite[n].name))
                    spriteDictionary.Add(sprite[n].name, sprite[n]);
            }

            Sprite[] sprite2 = null;
            // atlas2 is optional; when it is empty, only atlas1 sprites are available for lookup.
            if (!string.IsNullOrEmpty(this.atlas2))
            {
                sprite2 = Resources.LoadAll<Sprite>(TEXTURE_PATH + this.atlas2);
                for (int n = 0; n < sprite2.Length; ++n)
                {
                    if (!spriteDictionary.ContainsKey(sprite2[n].name))
                        spriteDictionary.Add(sprite2[n].name, sprite2[n]);
                }
            }
            for (int n = 0; n < wallData.Length; ++n)
            {
                GameObject gobj = new GameObject(wallData[n].name);

                gobj.transform.parent = transformWallObject;
                gobj.transform.position = GravityDataUtils.Float3ToVector3(wallData[n].worldPosition);
                gobj.transform.rotation = GravityDataUtils.Float4ToQuaternion(wallData[n].worldRotation);
                gobj.transform.localScale = GravityDataUtils.Float3ToVector3(wallData[n].localScale);

                BoxCollider2D boxCol = gobj.AddComponent<BoxCollider2D>();
                boxCol.center = GravityDataUtils.Float2ToVector2(wallData[n].boxCenter);
                boxCol.size = GravityDataUtils.Float2ToVector2(wallData[n].boxSize);

                if (!string.IsNullOrEmpty(wallData[n].textureName))
                {
                    SpriteRenderer sr = gobj.AddComponent<SpriteRenderer>();
                    // Unlike the polygon and sprite branches below, this lookup is made without a
                    // ContainsKey check.
                    sr.sprite = spriteDictionary[wallData[n].textureName];
                    sr.sortingOrder = wallData[n].orderInLayer;
                    sr.sortingLayerName = BG_SORTINGLAYER;
                }

                if (gobj.transform.localPosition.y < level) level = gobj.transform.localPosition.y;
                // Walls, polygons and non-animated sprites are marked static.
                gobj.isStatic = true;
            }
            for (int n = 0; n < polygonData.Length; ++n)
            {
                GameObject gobj = new GameObject(polygonData[n].name);
                gobj.transform.parent = transformWallObject;
                gobj.transform.position = GravityDataUtils.Float3ToVector3(polygonData[n].worldPosition);
                gobj.transform.rotation = GravityDataUtils.Float4ToQuaternion(polygonData[n].worldRotation);
                gobj.transform.localScale = GravityDataUtils.Float3ToVector3(polygonData[n].localScale);


                PolygonCollider2D polyCol = gobj.AddComponent<PolygonCollider2D>();
                // Points are applied after the scale is set; they are local to the collider, so
                // scale does not alter the stored values.
                polyCol.points = GravityDataUtils.Float2ArrayToVector2Array(polygonData[n].points);

                if (!string.IsNullOrEmpty(polygonData[n].textureName))
                {
                    // The renderer is added whenever a texture name is present, but if the name is
                    // in neither atlas it is left without a sprite and keeps default sorting.
                    SpriteRenderer sr = gobj.AddComponent<SpriteRenderer>();
                    if (spriteDictionary.ContainsKey(polygonData[n].textureName))
                    {
                        sr.sprite = spriteDictionary[polygonData[n].textureName];
                        sr.sortingOrder = polygonData[n].orderInLayer;
                        sr.sortingLayerName = BG_SORTINGLAYER;
                    }
                }

                if (gobj.transform.localPosition.y < level) level = gobj.transform.localPosition.y;
                gobj.isStatic = true;

            }
            for (int n = 0; n < spriteData.Length; ++n)
            {
                GameObject gobj = new GameObject(spriteData[n].name);
                gobj.transform.parent = transformWallObject;
                gobj.transform.position = GravityDataUtils.Float3ToVector3(spriteData[n].worldPosition);
                gobj.transform.rotation = GravityDataUtils.Float4ToQuaternion(spriteData[n].worldRotation);
                gobj.transform.localScale = GravityDataUtils.Float3ToVector3(spriteData[n].localScale);

                if (!string.IsNullOrEmpty(spriteData[n].textureName))
                {
                    SpriteRenderer sr = gobj.AddComponent<SpriteRenderer>();
                    if(spriteDictionary.ContainsKey(spriteData[n].textureName))
                    {
                        sr.sprite = spriteDictionary[spriteData[n].textureName];
                    }
                    // Sorting is applied even when no sprite is found, using the layer saved with
                    // the entry.
                    sr.sortingLayerName = spriteData[n].layerName;
                    sr.sortingOrder = spriteData[n].orderInLayer;
                }

                if (gobj.transform.localPosition.y < level) level = gobj.transform.localPosition.y;

                // A name containing "animation_" selects a prefab by its second
                // underscore-separated part. E.g. "animation_fire_01" splits into "animation",
                // "fire", "01" and loads PREFAB_ELEMENTS_PATH + "fire".
                if (gobj.name.Contains("animation_"))
                {
                    string[] animResources = gobj.name.Split('_');
                    if (animResources.Length > 1)
                    {
                        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_ELEMENTS_PATH + animResources[1])) as GameObject;
                        obj.transform.parent = gobj.transform;
                        obj.transform.localPosition = Vector3.zero;
                        obj.SetActive(true);
                        SpriteRenderer spriteRenderer = gobj.GetComponent<SpriteRenderer>();
                        if (spriteRenderer != null)
                        {
                            // Setting alpha to 0 hides the sprite so that only the instantiated
                            // prefab shows; animated entries are not marked static.
                            spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
                        }
                    }
                }
                else
                {
                    gobj.isStatic = true;
                }
            }

            for (int n = 0; n < objectData.Length; ++n)
            {
                GameObject gobj = null;
                string elementType = objectData[n].name;
                // Names containing "scrollable_" are instantiated from a prefab of that exact
                // name; every other entry becomes an empty GameObject that only carries a
                // transform.
                if (elementType.Contains("scrollable_"))
                {
                    gobj = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_ELEMENTS_PATH + elementType)) as GameObject;
                }
                else
                {
                    gobj = new GameObject(elementType);
                }
                gobj.transform.parent = transformWallObject;
                // Instantiate appends "(Clone)" to the name, so the saved name is put back to keep
                // later saves matching.
                gobj.name = elementType;
                gobj.transform.position = GravityDataUtils.Float3ToVector3(objectData[n].worldPosition);
                gobj.transform.rotation = GravityDataUtils.Float4ToQuaternion(objectData[n].worldRotation);
                gobj.transform.localScale = GravityDataUtils.Float3ToVector3(objectData[n].localScale);
            }

            // Published only after all wall, polygon and sprite children are placed; objectData
            // children do not affect it.
            GravityElementHandler.LOWEST_Y = level;

            //	Spawn
            while (transformSpawnObject.childCount > 0)
            {
                GameObject.DestroyImmediate(transformSpawnObject.GetChild(0).gameObject);
            }
            for (int n = 0; n < spawnArea.Length; ++n)
            {
                // Each spawn area becomes a GameObject with Point1 and Point2 children at the
                // saved world positions, plus a SpawnPoint that references them. This matches what
                // GetContainerDataFromTransformObjects reads back.
                GameObject gobj = new GameObject(spawnArea[n].name);
                GravityUtils.SetParent(gobj, transformSpawnObject.gameObject);

                GameObject c1 = new GameObject("Point1");
                GravityUtils.SetParent(c1, gobj);
                c1.transform.position = GravityDataUtils.Float3ToVector3(spawnArea[n].point1Position);

                GameObject c2 = new GameObject("Point2");
                GravityUtils.SetParent(c2, gobj);
                c2.transform.position = GravityDataUtils.Float3ToVector3(spawnArea[n].point2Position);

                SpawnPoint spawnPt = gobj.AddComponent<SpawnPoint>();
                spawnPt.spawnCorner1 = c1;
                spawnPt.spawnCorner2 = c2;
            }
            // Restores the scales saved before the rebuild; the children keep the local transforms
            // they received under unit scale.
            transformWallObject.transform.localScale = originalWallScale;
            transformSpawnObject.transform.localScale = originalSpawnWallScale;


        }

        /// <summary>
        /// String.Clone returns the same string instance, and Array.Clone copies only the array, so
        /// the clone's arrays are new but hold the same entry objects as this instance. Every
        /// string field must be non-null, or the Clone calls throw.
        /// </summary>
        public GravityPhysicalData Clone()
        {
            GravityPhysicalData containerData = new GravityPhysicalData()
            {
                id = (string)this.id.Clone(),
                BaseId = this.BaseId,
                bgTextureName = (string)this.bgTextureName.Clone(),
                atlas1 = (string) this.atlas1.Clone(),
                atlas2 = (string)this.atlas2.Clone(),
                wallData = (WallData[])this.wallData.Clone(),
                spawnArea = (SpawnArea[])this.spawnArea.Clone(),
                polygonData = (PolygonData[])this.polygonData.Clone(),
                spriteData = (SpriteData[])this.spriteData.Clone(),
                objectData = (ObjectData[])this.objectData.Clone()
            };
            return containerData;
        }

        /// <summary>
        /// Transform-only entry, used for wall-container children that have no collider or
        /// renderer.
        /// </summary>
        [System.Serializable]
        [JsonName("ObjectData")]
        public class ObjectData : System.ICloneable
        {
            public string name;

            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            /// <summary>
            /// Requires name and all three arrays to be non-null; the float arrays are copied, so
            /// editing the clone's position does not change the original.
            /// </summary>
            public object Clone()
            {
                ObjectData data = new ObjectData()
                {
                    name = (string)this.name.Clone(),
                    worldPosition = (float[])this.worldPosition.Clone(),
                    worldRotation = (float[])this.worldRotation.Clone(),
                    localScale = (float[])this.localScale.Clone()
                };
                return data;
            }
        }


        /// <summary>
        /// Box-collider wall; boxSize and boxCenter are stored as float pairs, and its renderer, if
        /// any, always goes on the Background layer when rebuilt.
        /// </summary>
        [System.Serializable]
        [JsonName("WallData")]
        public class WallData : System.ICloneable
        {
            public string name;
            public string textureName;
            public int orderInLayer;

            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            public float[] boxSize;
            public float[] boxCenter;
            

            /// <summary>
            /// textureName is assigned rather than cloned, so a null texture name is allowed here
            /// while the other reference fields must be non-null.
            /// </summary>
            public object Clone()
            {
                WallData data = new WallData()
                {
                    name = (string)this.name.Clone(),
                    textureName = this.textureName,
                    orderInLayer = this.orderInLayer,
                    worldPosition = (float[])this.worldPosition.Clone(),
                    worldRotation = (float[])this.worldRotation.Clone(),
                    localScale = (float[])this.localScale.Clone(),
                    boxSize = (float[])this.boxSize.Clone(),
                    boxCenter = (float[])this.boxCenter.Clone()
                };
                return data;
            }
        }

        [System.Serializable]
        [JsonName("PolygonData")]
        public class PolygonData : System.ICloneable
        {
            public string name;
            public string textureName;
            public int orderInLayer;

            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            /// <summary>
            /// One float pair per collider point, matching PolygonCollider2D.points in
            /// collider-local space.
            /// </summary>
            public float[][] points;
            

            /// <summary>
            /// Only the outer points array is copied, so the clone's inner point pairs are the same
            /// arrays as the original's.
            /// </summary>
            public object Clone()
            {
                PolygonData data = new PolygonData()
                {
                    name = (string)this.name.Clone(),
                    textureName = this.textureName,
                    orderInLayer = this.orderInLayer,
                    worldPosition = (float[])this.worldPosition.Clone(),
                    worldRotation = (float[])this.worldRotation.Clone(),
                    localScale = (float[])this.localScale.Clone(),
                    points = (float[][])this.points.Clone()
                };
                return data;
            }
        }

        [System.Serializable]
        [JsonName("SpriteData")]
        public class SpriteData : System.ICloneable
        {
            public string name;
            public string textureName;
            /// <summary>
            /// Defaults to Background, so JSON without a layer name still sorts with the walls.
            /// </summary>
            public string layerName = BG_SORTINGLAYER;
            public int orderInLayer;

            public float[] worldPosition;
            public float[] worldRotation;
            public float[] localScale;

            /// <summary>
            /// All strings, including textureName and layerName, must be non-null here, or the
            /// Clone calls throw.
            /// </summary>
            public object Clone()
            {
                SpriteData data = new SpriteData()
                {
                    name = (string)this.name.Clone(),
                    layerName = (string)this.layerName.Clone(),
                    orderInLayer = this.orderInLayer,
                    textureName = (string)this.textureName.Clone(),
                    worldPosition = (float[]) this.worldPosition.Clone(),
                    worldRotation = (float[]) this.worldRotation.Clone(),
                    localScale = (float[]) this.localScale.Clone()
                };
                return data;
            }
        }

        /// <summary>
        /// Two opposite corners in world space, rebuilt as the Point1 and Point2 children of a
        /// SpawnPoint.
        /// </summary>
        [System.Serializable]
        [JsonName("SpawnArea")]
        public class SpawnArea : System.ICloneable
        {
            public string name;
            public float[] point1Position;
            public float[] point2Position;

            /// <summary>
            /// The corner arrays are assigned, not copied, so the clone and the original share the
            /// same position arrays.
            /// </summary>
            public object Clone()
            {
                SpawnArea data = new SpawnArea()
                {
                    name = (string)this.name.Clone(),
                    point1Position = this.point1Position,
                    point2Position = this.point2Position
                };
                return data;
            }
        }

    }
}
