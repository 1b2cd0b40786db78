/*
 * Holds one level's settings, the ids of the other data sets the level uses, its cube colours with
 * spawn weights, and its difficulty switches, and reads and writes them as JSON in the
 * streaming-assets level folder. The constructor gives most fields non-null defaults, and Clone
 * and CopyFrom copy field by field, cloning the id and cube arrays and the score requirement.
 * SaveData lowercases the ids before writing. The static LoadData reads a level and fills in a
 * missing score requirement or mismatched weights. GetLevelList, Remove and Delete work on the
 * level files by id.
 */
using PhysicsPuzzle.CustomTypes;
using UnityEngine;
using JsonFx.Json;
using System;
using System.IO;

namespace GravityCore
{
    /// <summary>
    /// Gravity gameplay data.
    /// Contains data on a level.
    /// </summary>
    [Serializable]
    [JsonName("GameplayData")]
    public class GravityGameplayData
    {
        //----------------------------------------------
        // public 
        //----------------------------------------------
	    // Level info
        public string chapter;		
        /// <summary>
        /// Also the file name without its extension; SaveData lowercases it before writing.
        /// </summary>
        public string id;              
        public string levelName;
        public string levelDescription;

        // Card IDs
        public string    limitsID;      // Meteor, Fog, etc 
        public string[]  objectivesIDList; // points, Jelly, Jam, etc 
        public string    containerID;   // Round 1, 2, 3, etc 
    	public int		 maxTileCount;
        public PPVector2 gravity;       // Gravity Card value (point) 
        public string    obstaclesID;   // obstacle ID corresponding to obstacle Card
        public string    presetTileGroupID; // the preset tower assignment for target colors
        public string    impurityID;        // impurity table holds the location of items
        public string    collectiblesID;    // gravitycollectible table holds the location of items
        /// <summary>
        /// Set to a new GravityScoreReqData by the constructor, and by LoadData when the file has
        /// none, so Clone and CopyFrom have a value to clone.
        /// </summary>
        public GravityScoreReqData scoreReq = null;
        public string    bossId;

        public string collectibleName;

        // Color data
        public string[] cubesList = new string[]{};
        /// <summary>
        /// Parallel to cubesList: weight i belongs to cube i. LoadData resets every weight to 1
        /// when the two lengths differ.
        /// </summary>
        public int[] chanceWeights = new int[]{};

        //----------------------------------------------
        // New Level Difficulty System
        //----------------------------------------------
        public bool lvlDifficultyEnabled;           // switch for using level difficulty
        public string lvlDifficultyRating;          // level difficulty easy, medium, hard
        public bool lvlDifficultyCubeTypeEnabled;   // if enabled, will use new cube type on large blackout value
        public string[] lvlDifficultyNewCubeType;   // new cube type variables
        public bool lvlDifficultyLimitEnabled;      // should remove number of moves 
        public int lvlDifficultyLimitEasy;          // change number of moves if easy
        public int lvlDifficultyLimitHard;          // change number of moves if hard
        public bool lvlDifficultyHintingEnabled;    // should reset the hinting score
        public string lvlDifficultyHintingPriority; // what hinting partternm to use
        public bool lvlDifficultyCubeDropEnabled;   // should reenable the "cube drops" game "feature"
        public bool lvlDifficultyCubeAdjust;        // should alter the cube settings below
        
        //----------------------------------------------
        // Local Variables
        //----------------------------------------------
        public bool lvlDifficultyShuffleEnabled;     // override shuffle behavior
        
        /// <summary>
        /// Constructor
        /// </summary>
        public GravityGameplayData()
        {
            // impurityID, collectiblesID, chapter, bossId and collectibleName are not set here and
            // stay null on a new instance.
            id = string.Empty;

            levelName = "default level name";
            levelDescription = "default level description";
            limitsID = string.Empty;
            objectivesIDList = new string[0];
            containerID = string.Empty;
		    maxTileCount = 0;
		    // The default gravity is (0, -30), pointing along negative y.
		    gravity = new PPVector2(0.0f,-30.0f);
            obstaclesID = string.Empty;
            presetTileGroupID = string.Empty;
            cubesList = new string[0];
            chanceWeights = new int[0];
            scoreReq = new GravityScoreReqData();
            lvlDifficultyEnabled = false;
            lvlDifficultyRating = string.Empty;
            lvlDifficultyCubeTypeEnabled = false;
            lvlDifficultyNewCubeType = new string[0];
            lvlDifficultyLimitEnabled = false;
            lvlDifficultyLimitEasy = 0;
            lvlDifficultyLimitHard = 0;
            lvlDifficultyHintingEnabled = false;
            lvlDifficultyHintingPriority = string.Empty;
            lvlDifficultyCubeDropEnabled = false;
            lvlDifficultyCubeAdjust = false;
            lvlDifficultyShuffleEnabled = false;
        }
        

        //----------------------------------------------
        // File Handling public static regular
        //----------------------------------------------
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "GCData/LevelData/";
        public const string STREAM_PATH = "GCData/LevelData/";
        public const string FILE_EXT = ".json";


        /// <summary>
        /// Return an instance of GravityGameplayData 
        /// that is a copy of an existing one.
        /// </summary>
        /// <returns></returns>
        public GravityGameplayData Clone()
        {
            // Starts from a constructor-built instance, and every field is then overwritten from
            // this one.
            GravityGameplayData data = new GravityGameplayData();

            data.id = id;
            data.levelName = levelName;
            data.levelDescription = levelDescription;
            data.limitsID = limitsID;
            data.objectivesIDList = (string[])objectivesIDList.Clone();
            data.containerID = containerID;
            data.maxTileCount = maxTileCount;
            // Rebuilding gravity from its components gives the copy its own PPVector2.
            data.gravity = new PPVector2(gravity.x, gravity.y);
            data.obstaclesID = obstaclesID;
            data.presetTileGroupID = presetTileGroupID;
            data.impurityID = impurityID;
            data.collectiblesID = collectiblesID;
            data.chapter = chapter;
            data.cubesList = (string[])cubesList.Clone();
            // Calls Clone on the current value, so scoreReq must be non-null when Clone runs.
            data.scoreReq = scoreReq.Clone();
            data.chanceWeights = (int[])chanceWeights.Clone();
            data.bossId = bossId;
            data.collectibleName = collectibleName;
            data.lvlDifficultyEnabled = lvlDifficultyEnabled;
            data.lvlDifficultyRating = lvlDifficultyRating;            
            data.lvlDifficultyCubeTypeEnabled = lvlDifficultyCubeTypeEnabled;
            data.lvlDifficultyNewCubeType = lvlDifficultyNewCubeType;
            data.lvlDifficultyLimitEnabled = lvlDifficultyLimitEnabled;
            data.lvlDifficultyLimitEasy = lvlDifficultyLimitEasy;
            data.lvlDifficultyLimitHard = lvlDifficultyLimitHard;
            data.lvlDifficultyHintingEnabled = lvlDifficultyHintingEnabled;
            data.lvlDifficultyHintingPriority = lvlDifficultyHintingPriority;
            data.lvlDifficultyCubeDropEnabled = lvlDifficultyCubeDropEnabled;
            data.lvlDifficultyCubeAdjust = lvlDifficultyCubeAdjust;
            data.lvlDifficultyShuffleEnabled = lvlDifficultyShuffleEnabled;
            return data;
        }

        /// <summary>
        /// Overwrites this instance field by field; source arrays and scoreReq must be
        /// non-null or a call on them throws.
        /// </summary>
        public void CopyFrom(GravityGameplayData data)
        {
            id = data.id;
            levelName = data.levelName;
            levelDescription = data.levelDescription;
            limitsID = data.limitsID;
            objectivesIDList = (string[])data.objectivesIDList.Clone();
            containerID = data.containerID;
            maxTileCount = data.maxTileCount;
            gravity = new PPVector2(data.gravity.x, data.gravity.y);
            obstaclesID = data.obstaclesID;
            presetTileGroupID = data.presetTileGroupID;
            cubesList = (string[])data.cubesList.Clone();
            scoreReq = data.scoreReq.Clone();
            // impurityID may be null when the level has no impurity id set.
            impurityID = data.impurityID;
            collectiblesID = data.collectiblesID;
            chapter = data.chapter;
            chanceWeights = (int[])data.chanceWeights.Clone();
            bossId = data.bossId;
            collectibleName = data.collectibleName;

            lvlDifficultyEnabled = data.lvlDifficultyEnabled;
            lvlDifficultyRating = data.lvlDifficultyRating;
            lvlDifficultyCubeTypeEnabled = data.lvlDifficultyCubeTypeEnabled;
            lvlDifficultyNewCubeType = data.lvlDifficultyNewCubeType;
            lvlDifficultyLimitEnabled = data.lvlDifficultyLimitEnabled;
            lvlDifficultyLimitEasy =        data.lvlDifficultyLimitEasy;
            lvlDifficultyLimitHard =        data.lvlDifficultyLimitHard;
            lvlDifficultyHintingEnabled =   data.lvlDifficultyHintingEnabled;
            lvlDifficultyHintingPriority =  data.lvlDifficultyHintingPriority;
            lvlDifficultyCubeDropEnabled =  data.lvlDifficultyCubeDropEnabled;
            lvlDifficultyCubeAdjust =          data.lvlDifficultyCubeAdjust;
            lvlDifficultyShuffleEnabled =   data.lvlDifficultyShuffleEnabled;
        }

        //----------------------------------------------
        // File Handling public
        //----------------------------------------------
        /// <summary>
        /// Saves data to file.
        /// </summary>
        public void SaveData()
        {
            // SaveData changes this instance: the card ids, objective ids and id stay lowercased
            // after the call, and each of these strings must be non-null so ToLower can run.
            limitsID = limitsID.ToLower();
            for(int i = 0;i<objectivesIDList.Length;++i)
            {
                objectivesIDList[i] = objectivesIDList[i].ToLower();
            }
            containerID = containerID.ToLower();
            obstaclesID = obstaclesID.ToLower();
            presetTileGroupID = presetTileGroupID.ToLower();
            impurityID = impurityID.ToLower();

            JsonWriterSettings jSettings = new JsonWriterSettings();
            jSettings.PrettyPrint = true;
            jSettings.TypeHintName = "__Type";

            // Lowercasing id before the path is built means a level with id Level5 is written to
            // level5.json.
            id = id.ToLower();

            // BASE_PATH sits under Application.dataPath, which in the Editor is the project's
            // Assets folder.
            JsonWriter w = new JsonWriter(BASE_PATH + id + FILE_EXT, jSettings);
            w.Write(this);

            w.TextWriter.Flush();
            w.TextWriter.Close();
        }

        //----------------------------------------------
        // File Handling Static public
        //----------------------------------------------
        public static GravityGameplayData LoadData(string gameplayFileName)
        {
            // Reads through FileManager using a path relative to the streaming-assets folder
            // rather than BASE_PATH; empty text is treated as a missing level and null is
            // returned.
            string jsonRaw = FileManager.LoadAppFile(STREAM_PATH + gameplayFileName + FILE_EXT);
            if (jsonRaw.Length == 0)
            {
                Debug.LogWarning("Cannot load: " + gameplayFileName);
                return null;
            }
            jsonRaw = jsonRaw.Trim();

            JsonReaderSettings jSettings = new JsonReaderSettings();
            jSettings.TypeHintName = "__Type";
            JsonReader r = new JsonReader(jsonRaw);
            GravityGameplayData data = r.Deserialize<GravityGameplayData>();

            // Files without a scoreReq entry get a default one, so later Clone and CopyFrom calls
            // have something to clone.
            if (data.scoreReq == null)
            {
                data.scoreReq = new GravityScoreReqData();
            }

            // Weights are rebuilt when they don't pair up with the cubes: three cubes with two
            // weights end up with weights 1, 1, 1, an equal chance for each cube. When the lengths
            // match, the stored weights are kept.
            if (data.cubesList.Length != data.chanceWeights.Length)
            {
                data.chanceWeights = new int[data.cubesList.Length];
                for (int i = 0; i < data.cubesList.Length; i++)
                {
                    data.chanceWeights[i] = 1;
                } 
            }

            return data;
        }


        /// <summary>
        /// Deletes through FileManager using the streaming-relative path and the current id; Delete
        /// below removes the file under BASE_PATH with File.Delete instead.
        /// </summary>
        public void Remove()
        {
            FileManager.DeleteUserFile(STREAM_PATH + id + FILE_EXT);
        }

        /// <summary>
        /// Return list of names of existing levels.
        /// </summary>
        /// <returns></returns>
        public static string[] GetLevelList()
        {
            string[] list = Directory.GetFiles(BASE_PATH, "*.json", SearchOption.AllDirectories);

            for (int i = 0; i < list.Length; i++)
            {
                list[i] = Path.GetFileNameWithoutExtension(list[i]);
            }

            // The numeric sort keeps 2 before 10, where plain string order would put 10 first.
            SortByIntVal(list);

            return list;
        }

        /// <summary>
        /// Compares two names as integers when both parse, so 7 against 12 gives -5. When either
        /// fails to parse, as with 7 against bonus, string.Compare decides.
        /// </summary>
        static void SortByIntVal(string[] list)
        {
            Array.Sort(list, (x, y) =>
            {
                int first = 0;
                int second = 0;

                if (int.TryParse(x, out first) && int.TryParse(y, out second))
                {
                    return first - second;
                }
                else // revert to default behaviour if parse fails
                {
                    return string.Compare(x, y);
                }
            });
        }

        /// <summary>
        /// Static counterpart to Remove: deletes the file for gameplayData.id under BASE_PATH.
        /// </summary>
        public static void Delete(GravityGameplayData gameplayData)
        {
            File.Delete(BASE_PATH + gameplayData.id + FILE_EXT);
        }
    }
}
