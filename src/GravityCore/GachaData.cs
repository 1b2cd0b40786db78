/*
 * Holds one gacha's settings plus a table of named float values such as "1_COST" or "2_CHARGE". At
 * runtime the table lives in a dictionary, and it is mirrored into the parallel keys and values
 * arrays for JSON. PrepareForJson copies the dictionary to the arrays, and SyncData copies the
 * arrays back. AddNewData and RemoveData edit the table and then re-run PrepareForJson so both
 * forms match.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace GravityCore
{
    [Serializable]
    [JsonName ("GachaData")]
    public class GachaData
    {
        //identity
        public int      id;
        public string   name;
        public string   gachaDisplayName;
        public string   tileName;
        public int ability;
        public int      maxLevel;
        
        public string   nameKey;
        public string   definitionKey;
        public string   icon;

        public int      tileType;

        public string[] keys;
        public float[] values;

        /// <summary>
        /// Runtime lookup used by GetData and the level getters; SyncData fills it from keys and
        /// values.
        /// </summary>
        private Dictionary<string, float> valueData;

        public GachaData()
        {
            id = -1;
            name = "gachadata";
            gachaDisplayName = "Gacha Name";
            tileName = "air";
            ability = 0;
            maxLevel = 20;
            icon = "gachaicon";
            valueData = new Dictionary<string,float>();
            keys = new string[0];
            values = new float[0];
        }

        public void SetData (string key, float val)
        {
            if (valueData.ContainsKey(key))
                valueData[key] = val;
            else
                valueData.Add(key, val);
        }

        public float GetData (string key)
        {
            if (valueData.ContainsKey(key))
                return valueData[key];
            // A missing key reads as 0, which GetCost treats as unset.
            return 0;
        }

        public void PrepareForJson ()
        {
            keys = new string[valueData.Count];
            values = new float[valueData.Count];

            int i = 0;
            // The arrays come out in the dictionary's enumeration order, and index i of keys
            // always pairs with index i of values.
            foreach (string kStr in valueData.Keys)
            {
                keys[i] = kStr;
                values[i] = valueData[kStr];
                i++;
            }
        }

        public void SyncData ()
        {
            valueData.Clear();
            for (int i = 0; i < keys.Length; i++)
            {
                // Keys with no matching value are dropped, and a repeated key makes Dictionary.Add
                // throw.
                if (i < values.Length)
                    valueData.Add(keys[i], values[i]);
            }
        }

        public void AddNewData ()
        {
            SyncData();

            string newKeyBase = "newData_";
            // The search starts at the entry count. For example, with newData_0 and newData_2
            // present the loop tries newData_2, finds it taken, and adds newData_3.
            int num = valueData.Count;
            bool check = false;
            while (!check)
            {
                string newKey = newKeyBase + num;
                if (!valueData.ContainsKey(newKey))
                {
                    valueData.Add(newKey, 0);
                    check = true;
                }

                num++;
            }

            PrepareForJson();
        }

        public void RemoveData (int idx)
        {
            // idx indexes the keys array, so that array must match the dictionary from the last
            // PrepareForJson or SyncData.
            if (idx >= keys.Length)
                return;

            string keystr = keys[idx];
            valueData.Remove(keystr);

            PrepareForJson();
        }

        public int GetCharge (int level = 1)
        {
            return (int)GetData(level + "_CHARGE");
        }

        public int GetCost (int level = 1)
        {
            int cost = (int)GetData(level + "_COST");
            // A zero or missing cost falls back to the level-1 cost, so GetCost(5) without
            // "5_COST" returns the "1_COST" value.
            if (cost == 0)
            {
                cost = (int)GetData("1_COST");
                UnityEngine.Debug.Log("Cannot find cost for gacha level " + level);
            }

            return cost;
        }

        public int GetAmount (int level = 1)
        {
            return (int)GetData(level + "_AMOUNT");
        }
    }
}
