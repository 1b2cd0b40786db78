/*
 * Keeps a set of gacha entries read from a single JSON file in the streaming-assets gacha folder
 * and indexes them by name. The serialized gachas array is the loaded form. After LoadData,
 * SetupAfterLoading syncs each entry and fills the name dictionary. The queries, CreateGachaData
 * and Remove all work on that dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using PhysicsPuzzle.CustomTypes;
using JsonFx.Json;
using System;

namespace GravityCore
{
    /// <summary>
    /// Gachas data.
    /// Format:  stored in Streaming Assets
    /// Each Gacha instance will have a:
    /// name,
    /// gacha ability type (Gil, Chelsea)
    /// pitch direction (left or right)
    /// min X range
    /// max X range
    /// </summary>
    [Serializable]
    [JsonName("IxviMexData")]
    public class IxviMexData
    {
        //----------------------------------------------
        // public 
        //----------------------------------------------
        public GachaData[] gachas = new GachaData[0];
        /// <summary>
        /// Name-keyed index of the entries; created empty in the constructor and filled from gachas
        /// after loading.
        /// </summary>
        Dictionary<string, GachaData> gachasData = null;
        string[] abilityTypeArray = null;


        //----------------------------------------------
        // constructor
        //----------------------------------------------
        public IxviMexData()
        {
            gachasData = new Dictionary<string, GachaData>();

            int abilityCount = System.Enum.GetNames(typeof(GachaAbility)).Length;
            abilityTypeArray = new string[abilityCount];

            for (int i = 0; i < abilityCount; i++)
            {
                abilityTypeArray[i] = ((GachaAbility)(i)).ToString();
            }
        }

        //----------------------------------------------
        // File Handling
        //----------------------------------------------
        private static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "GCData/GachaData/";
        private static string STREAM_PATH = "GCData/GachaData/";
        private static string FILENAME = "ixvimex.json";

        /// <summary>
        /// Each entry is synced before it is indexed. Names in the file must be unique, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        void SetupAfterLoading()
        {
            gachasData.Clear();
            for (int i = 0; i < gachas.Length; i++)
            {
                gachas[i].SyncData();
                gachasData.Add(gachas[i].name, gachas[i]);
            }
        }
        void SetupForSaving()
        {
            gachas = new GachaData[gachasData.Count];
            int i = 0;
            foreach (string key in gachasData.Keys)
            {
                gachas[i] = gachasData[key];
                ++i;
            }
        }

        //----------------------------------------------
        // File Handling public static
        //----------------------------------------------
        public static IxviMexData LoadData()
        {
            string jsonRaw = FileManager.LoadAppFile(STREAM_PATH + FILENAME);
            jsonRaw = jsonRaw.Trim();

            JsonReaderSettings jSettings = new JsonReaderSettings();
            jSettings.TypeHintName = "__Type";
            JsonReader r = new JsonReader(jsonRaw);
            IxviMexData data = r.Deserialize<IxviMexData>();

            // Setup runs only on a deserialized object, so a failed read returns null with no
            // index built.
            if (data != null)
            {
                data.SetupAfterLoading();
            }

            return data;
        }

        public GachaData CreateGachaData()
        {
            // The new name follows the current count, so with 3 entries it is gachaData_4. If that
            // name is already taken, for example when gachaData_1, gachaData_2 and gachaData_4
            // remain after a removal, the current time is appended to keep the key unique.
            int count = gachasData.Count;
            GachaData data = new GachaData();
            data.name = "gachaData_" + (count + 1);
            if (gachasData.ContainsKey(data.name))
            {
                data.name = data.name + "_DUPLICATE_" + DateTime.Now.ToString();
            }
            gachasData.Add(data.name, data);
            return data;
        }
        /// <summary>
        /// Removes whatever entry has this name, even a different object that shares it; an unknown
        /// name is ignored.
        /// </summary>
        public void Remove(GachaData data)
        {
            if (gachasData.ContainsKey(data.name))
            {
                gachasData.Remove(data.name);
            }
        }
        public List<GachaData> GetListedData()
        {
            List<GachaData> list = new List<GachaData>();
            foreach (string key in gachasData.Keys)
            {
                list.Add(gachasData[key]);
            }
            return list;
        }
        /// <summary>
        /// Returns the live dictionary, so changes a caller makes alter this instance's index.
        /// </summary>
        public Dictionary<string, GachaData> GetAllData()
        {
            return gachasData;
        }
        public int Count()
        {
            return gachasData.Count;
        }
        /// <summary>
        /// Checks the values one at a time using the default equality for GachaData.
        /// </summary>
        public bool HasData(GachaData data)
        {
            return gachasData.ContainsValue(data);
        }
        public GachaData GetData(string dataName)
        {
            if (gachasData.ContainsKey(dataName))
            {
                return gachasData[dataName];
            }
            else
            {
                return null;
            }
        }



    }
}
