using JsonFx.Json;
using PhysicsPuzzle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;


namespace GravityCore
{
    /// <summary>
    /// Gravity chapter data.
    /// Contains data on a chapter.
    /// </summary>
    [Serializable]
    [JsonName("GravityChapterData")]
    public class GravityChapterData : IGravityDataItem<GravityChapterData>
    {
        //----------------------------------------------
        // public 
        //----------------------------------------------
        public string id;
        public string chapterName;
        public string chapterDescription;
        public string[] levelIdList;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public GravityChapterData()
        {
            // Fields start non-null so Clone and CopyFrom can call Clone on them without null
            // checks.
            id = string.Empty;
            chapterName = string.Empty;
            chapterDescription = string.Empty;
            levelIdList = new string[0];
        }


        //----------------------------------------------
        // public static
        //----------------------------------------------
        public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "GCData/ChapterData/";
        /// <summary>
        /// Relative path passed to FileManager.LoadAppFile when reading, so loads do not depend on
        /// Application.dataPath.
        /// </summary>
        public static string STREAM_PATH = "GCData/ChapterData/";
        public static string FILE_EXT = ".json";

        /// <summary>
        /// Return an instance of GravityChapterData 
        /// that is a copy of an existing one.
        /// </summary>
        /// <returns></returns>
        public GravityChapterData Clone()
        {
            // Strings are immutable, so sharing them is enough; only the array needs its own copy.
            GravityChapterData data = new GravityChapterData();
            data.id = id;
            data.chapterName = chapterName;
            data.chapterDescription = chapterDescription;
            // Array clone gives the copy its own list, so reordering or replacing ids in one does
            // not affect the other.
            data.levelIdList = (string[])levelIdList.Clone();
            return data;
        }


        /// <summary>
        /// Saves data to file.
        /// </summary>
        public void SaveData()
        {
            JsonWriterSettings jSettings = new JsonWriterSettings();
            jSettings.PrettyPrint = true;
            // The type hint name must match the one the readers use, "__Type", or typed fields
            // will not round-trip.
            jSettings.TypeHintName = "__Type"; 

            // The file name is the lowercased id, so "Ch1" is written as "ch1.json".
            JsonWriter w = new JsonWriter(BASE_PATH + id.ToLower() + FILE_EXT, jSettings);             
            w.Write(this);

            // Flushing before Close ensures the pretty-printed text reaches the file before the
            // handle is released.
            w.TextWriter.Flush();
            w.TextWriter.Close();
        }


        /// <summary>
        /// Loads data from file.
        /// </summary>
        /// <param name="chapterId"></param>
        public void LoadData(string chapterId)
        {
            // Reads through the stream path, then overwrites every field of this instance,
            // including id.
            GravityChapterData chapterData= GetChapterData(chapterId);
            // Set the current within chapter data
            CopyFrom(chapterData);       
        }
        
        /// <summary>
        /// Deletes the originating chapter file.
        /// </summary>
        public void Delete()
        {
            // The path is built from id exactly as stored, without lowercasing.
            File.Delete(BASE_PATH + id + FILE_EXT);
        }
        
        void CopyFrom(GravityChapterData chapterData)
        {
            // Every source field must be non-null here, since Clone is called on each one.
            id = (string)chapterData.id.Clone();
            chapterName = (string)chapterData.chapterName.Clone();
            chapterDescription = (string)chapterData.chapterDescription.Clone();
            levelIdList = (string[])chapterData.levelIdList.Clone();
        }


        /// <summary>
        /// Return list of names of existing chapters.
        /// </summary>
        /// <returns></returns>
        public static string[] GetChapterList()
        {
            // Only the top folder is searched, and names come back in file system order with the
            // extension stripped.
            string[] list = Directory.GetFiles(BASE_PATH, "*" + FILE_EXT, SearchOption.TopDirectoryOnly);

            for (int i = 0; i < list.Length; i++)
            {
                list[i] = Path.GetFileNameWithoutExtension(list[i]);
            }

            return list;
        }

        /// <summary>
        /// Sort the specified list by integer value.
        /// </summary>
        static void SortByIntVal(string[] list)
        {
            // Numeric ids sort by value, so "2" comes before "10", where a string sort would put
            // "10" first.
            Array.Sort(list, (x, y) =>
            {
                int first = 0;
                int second = 0;
                // If either side is not an integer, the pair falls back to string order, so mixed
                // lists sort by two rules at once.
                if (int.TryParse(x, out first) && int.TryParse(y, out second))
                {
                    // Subtraction is exact only while both ids stay far from the int range limits.
                    return first - second;
                }
                else // revert to default behaviour if parse fails
                {
                    return string.Compare(x, y);
                }
            });
        }
        
        /// <summary>
        /// Get an accesssor to the "comrpessed" data of the chapter.
        /// Which is about the first & last levels of the chapter.
        /// Used for serialization of data.
        /// </summary>
        /// <returns></returns>
        public ChapterData GetPPLSDKChapterData()
        {
            // Add throws on a duplicate level id, so each id may appear only once in levelIdList.
            Dictionary<string, GravityLevelData> glDataDict = new Dictionary<string, GravityLevelData>();
            for (int i = 0; i < levelIdList.Length; i++)
            {
                string levelId = levelIdList[i];
                glDataDict.Add(levelId, GravityLevelData.GetLevelData(levelId));
            }
            int idNum = 0;
            // Only chapters with an integer id produce a result; any other id returns null.
            if (int.TryParse(id, out idNum))
            {
                ChapterData chapterData = new ChapterData()
                {
                    ChapterId = idNum,
                    FirstLevelId = int.Parse(levelIdList[0]),
                    LastLevelId = int.Parse(levelIdList[levelIdList.Length - 1]),
                    HasBoss = glDataDict.Any(kv => kv.Value.HasBoss()),
                };
                return chapterData;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Gets the desired chapters data.
        /// </summary>
        /// <returns>The chapter data.</returns>
        /// <param name="chapterId">Chapter identifier.</param>
        public static GravityChapterData GetChapterData(string chapterId)
        {   
            // The id is used as given, with no lowercasing, so it must match the saved lowercase
            // file name.
            string jsonRaw = FileManager.LoadAppFile(STREAM_PATH + chapterId + FILE_EXT);
            // Trimming drops surrounding whitespace before the JSON text is parsed.
            jsonRaw = jsonRaw.Trim();

            JsonReaderSettings settings = new JsonReaderSettings();
            settings.TypeHintName = "__Type"; 

            JsonReader r = new JsonReader(jsonRaw);
            GravityChapterData data = r.Deserialize<GravityChapterData>();

            return data;
        }


        //----------------------------------------------
        // public, implementation of ILinkedListItem
        // & ICompare<Chapter>
        //----------------------------------------------
        /// <summary>
        /// For LinkedList.
        /// Return the list's minimum value.
        /// </summary>
        /// <returns>The min data.</returns>
        public string GetMinData() 
        {
            // Assumes a non-empty list; with no levels this index throws.
            return levelIdList[0];
        }


        /// <summary>
        /// For LinkedList
        /// Return the list's maximum value.
        /// </summary>
        /// <returns>The max data.</returns>
        public string GetMaxData() 
        {
            // For a list of 5 ids this returns levelIdList[4]; an empty list throws.
            return levelIdList[levelIdList.Length-1];
        } 
        
        /// <summary>
        /// Returns the id.
        /// </summary>
        /// <returns>The identifier.</returns>
        public string GetId()
        {
            return id;
        }
        
        /// <summary>
        /// Compares the specified object with another.
        /// </summary>
        /// <param name="compare">Compare.</param>
        public int CompareTo(GravityChapterData compare)
        {
            // Orders chapters by id, numerically when both ids parse as integers, by string
            // otherwise.
            int result;
            string str2 = compare.GetId();
            
            result = AttempToCompareAsInt(this.GetId(), str2);
            
            return result;
        }
        
        /// <summary>
        /// Same ordering rule as SortByIntVal: "3" comes before "12", and "a" is compared with "12"
        /// as a string.
        /// </summary>
        int AttempToCompareAsInt(string str1, string str2)
        {
            int result;
            int first = 0;
            int second = 0;
            if (int.TryParse(str1, out first) && int.TryParse(str2, out second))
            {
                result = first - second;
            }
            else // revert to default behaviour if parse fails
            {
                result = string.Compare(str1, str2);
            }
            
            return result;
        }
    }
}
