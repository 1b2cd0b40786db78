/*
 * Holds a level's obstacles in three lists (plain blockers, ropes and mud) and moves them between
 * a JSON file under GCData/ObstacleData and the children of the scene object named BlockerHandler.
 * SaveGameObjects reads every GravityBlocker under that object and sorts it into the matching
 * list. LoadGameObjects clears the object's children and instantiates a prefab from Resources for
 * each entry, linking ropes and mud to the full blocker list only after all of their kind exist.
 * GetIconForData looks up a preview icon by blocker type.
 */
using System;
using JsonFx.Json;
using UnityEngine;
using System.Collections.Generic;

namespace GravityCore
{
	[Serializable]
	[JsonName ("GravityObstacleData")]
	public class GravityObstacleData 
	{
		public const string STREAM_PATH = "GCData/ObstacleData/";
		public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;
		public const string FILE_EXT = ".json";
		public const string FILENAME_FORMAT = "obstacles_{0}";

		public const string REQUIRED_OBSTACLE = "BlockerHandler";
		public const string PREFAB_PATH = "Prefabs/Obstacle/ObstructionElements/";

		public string id = string.Empty;
		public string description = "Obstacle data";
		public ObstacleData[] obstacleData = new ObstacleData[]{};
		public RopeData[] ropeData = new RopeData[]{};
		public MudData[] mudData = new MudData[]{};
		
		public GravityObstacleData ()
		{
		}

		/// <summary>
		/// Finds the handler by name with GameObject.Find, which only finds active objects; both
		/// scene methods return without changes when it is absent.
		/// </summary>
		private static bool CheckForRequirements(out GameObject gobjObstacleHandler)
		{
			gobjObstacleHandler = GameObject.Find(REQUIRED_OBSTACLE);
			if(gobjObstacleHandler == null)
			{
				Debug.LogWarning("GravityObstacleData:  Cannot find " + REQUIRED_OBSTACLE + " for obstacles");
				return false;
			}
			return true;
		}
		
		#region Save
		public void SaveData (string baseId)
		{
			JsonWriterSettings jsonWriterSettings = new JsonWriterSettings ();
			jsonWriterSettings.PrettyPrint = true;
			jsonWriterSettings.TypeHintName = "__Type";
			
			id = string.Format(FILENAME_FORMAT, baseId);
			
			JsonWriter jsonWriter = new JsonWriter (BASE_PATH + id + FILE_EXT, jsonWriterSettings);
			jsonWriter.Write (this);
			jsonWriter.TextWriter.Flush ();
			jsonWriter.TextWriter.Close ();
		}
		
		public void SaveGameObjects()
		{
			GameObject gobjObstacleHandler;
			if(!CheckForRequirements(out gobjObstacleHandler))
			{
				Debug.Log ("Problem finding blocker handler");
				return;
			}

			GetContainerDataFromTransformObjects(gobjObstacleHandler.transform);
		}
		
		private void GetContainerDataFromTransformObjects(Transform obstacleTransform)
		{
			// The default GetComponentsInChildren overload skips inactive objects and includes the
			// handler itself.
			GravityBlocker[] gravityObstacleList = obstacleTransform.GetComponentsInChildren<GravityBlocker>();
			
			List<ObstacleData> containerList = new List<ObstacleData>();
			List<RopeData> ropeContainerList = new List<RopeData>();
			List<MudData> mudContainerList = new List<MudData>();
			
			ObstacleData item;
			for(int iter = 0 ; iter < gravityObstacleList.Length ; iter++)
			{
				// Ropes and mud are GravityBlocker subclasses, so they are tested first; anything
				// else is stored as a plain obstacle.
				if(gravityObstacleList[iter] is GravityRope)
				{
					GravityRope rope = (GravityRope)gravityObstacleList[iter];
					RopeData ropeData = rope.GetRopeData();
					ropeContainerList.Add(ropeData);
				}
				else if(gravityObstacleList[iter] is GravityMud)
				{
					GravityMud mud = (GravityMud)gravityObstacleList[iter];
					MudData mudData = mud.GetMudData();
					mudContainerList.Add(mudData);
				}
				else
				{
					GravityBlocker blocker = gravityObstacleList [iter];
					item = blocker.GetObstacleData ();
					containerList.Add (item);
				}
			}
			
			// All three arrays are replaced, so obstacles no longer in the scene drop out of the
			// data.
			ropeData = ropeContainerList.ToArray();
			mudData = mudContainerList.ToArray();
			obstacleData = containerList.ToArray ();
		}
		#endregion
		
		#region Delete
		public static void Delete(GravityObstacleData data)
		{
			System.IO.File.Delete (BASE_PATH + data.id + FILE_EXT);
		}
		#endregion
		
		#region Load
		public static GravityObstacleData LoadData(string obstacleID)
		{
			// A null or empty id yields an empty obstacle set without reading a file.
			if(string.IsNullOrEmpty(obstacleID))
			{
				return new GravityObstacleData();
			}
			
			string json = FileManager.LoadAppFile (STREAM_PATH + obstacleID + FILE_EXT);
			json = json.Trim ();
			
			JsonReaderSettings jsonReaderSetting = new JsonReaderSettings ();
			jsonReaderSetting.TypeHintName = "__Type";
			
			JsonReader jsonReader = new JsonReader (json);
			
			
			GravityObstacleData gravityLevelData = jsonReader.Deserialize < GravityObstacleData > ();
			
			if(gravityLevelData == null)
			{
				gravityLevelData = new GravityObstacleData();		
			}
			
			return gravityLevelData;
		}
		
		public void LoadGameObjects()
		{
			GameObject gobjObstacleHandler;
			if(!CheckForRequirements(out gobjObstacleHandler))
			{
				return;
			}
			
			PopulateTransformObject(gobjObstacleHandler.transform );
		}
		
		public void PopulateTransformObject(Transform transformObstacles)
		{
			// DestroyImmediate removes the child at once, so childCount drops on each pass; a
			// deferred Destroy would leave the count unchanged and the loop would not end.
			while(transformObstacles.childCount > 0)
			{
				GameObject.DestroyImmediate(transformObstacles.GetChild(0).gameObject);
			}
			
			// oldparentScale is one, so invScale is (1,1,1). The handler is set to unit scale
			// while children are parented, and its own scale is restored at the end.
			Vector3 oldparentScale = Vector3.one;
			Vector3 invScale = new Vector3 (1f/oldparentScale.x, 1f/oldparentScale.y, 1f) ;
			Vector3 scale = transformObstacles.transform.localScale;
			transformObstacles.transform.localScale = invScale;
			
			List<GravityBlocker> blockerList = new List<GravityBlocker>();
			
			for(int iter = 0 ; iter < obstacleData.Length ; iter++)
			{
				
				GameObject gobjLoaded = (GameObject)GameObject.Instantiate(Resources.Load(PREFAB_PATH + obstacleData[iter].prefabName));
				// Setting parent keeps the child's world placement, so its local values are
				// computed against the unit scale set above.
				gobjLoaded.transform.parent = transformObstacles;
				
				GravityBlocker component = gobjLoaded.GetComponent<GravityBlocker>();
				
				// A prefab without GravityBlocker is logged and skipped, but its instance stays
				// under the handler.
				if (component == null)
				{
					Debug.Log(obstacleData[iter].prefabName + " blocker is null");
					continue;
				}

				component.SetObstacleData (obstacleData[iter]);
				blockerList.Add(component);

				if(component.IsImpurity)
				{
					component.gameObject.AddComponent<GravityShakeElement>();
				}
			}

			List<GravityRope> targetRopeList = new List<GravityRope>();
			for(int iter = 0 ; iter < ropeData.Length ; iter++)
			{
				GameObject ropeObj = (GameObject)GameObject.Instantiate(Resources.Load(PREFAB_PATH + ropeData[iter].prefabName));
				ropeObj.transform.parent = transformObstacles;
				
				GravityRope ropeComponent = ropeObj.GetComponent<GravityRope>();
				ropeComponent.SetRopeData(ropeData[iter]);
				blockerList.Add(ropeComponent);

				targetRopeList.Add(ropeComponent);
			}
			
			// Targets are assigned only after every rope exists, so blockerList already holds all
			// blockers and ropes, but no mud yet.
			for(int iter = 0 ; iter < targetRopeList.Count ; iter++)
			{
				targetRopeList[iter].SetTargetBlocker(blockerList);
			}

			List<GravityMud> listMud = new List<GravityMud>();
			for(int iter = 0 ; iter < mudData.Length ; iter++)
			{
				GameObject mudObj = (GameObject)GameObject.Instantiate(Resources.Load(PREFAB_PATH + mudData[iter].prefabName));
				mudObj.transform.parent = transformObstacles;
				
				GravityMud mudComponent = mudObj.GetComponent<GravityMud>();				
				mudComponent.SetMudData(mudData[iter]);

				blockerList.Add(mudComponent);
				listMud.Add(mudComponent);
			}
			
			// Mud is linked only after all mud is created, when blockerList holds blockers, ropes
			// and mud.
			foreach(GravityMud mud in listMud)
			{
				mud.SetMudifiedObject(blockerList);
			}
			
			transformObstacles.transform.localScale = scale;
		}
		#endregion
		
		public GravityObstacleData Clone ()
		{
			// Array.Clone copies only the arrays, so their entries are shared with this instance.
			return new GravityObstacleData () 
			{
				id = this.id,
				description = this.description,
				obstacleData = (ObstacleData[])this.obstacleData.Clone (),
				ropeData = (RopeData[])this.ropeData.Clone(),
				mudData = (MudData[])this.mudData.Clone()
			};
		}

		public string GetIconForData(int blockertype)
		{
			// The first obstacle of the exact type wins. For type 9 with no exact match, the first
			// obstacle of type 15, 12, 13, 11 or 4 is used, and "barrel" is the final fallback.
			for(int iter = 0 ; iter < obstacleData.Length ; iter++)
			{
				if(obstacleData[iter].type == blockertype)
				{
					return obstacleData[iter].icon;
				}
			}

			if(blockertype == 9)
			{
				// 9 is for impurities
				for(int iter = 0 ; iter < obstacleData.Length ; iter++)
				{
					if(obstacleData[iter].type == 15 || 
					   obstacleData[iter].type == 12 ||
					   obstacleData[iter].type == 13 ||
					   obstacleData[iter].type == 11 ||
					   obstacleData[iter].type == 4)
					{
						return obstacleData[iter].icon;
					}
				}
			}

			return "barrel";
		}
	}
}
