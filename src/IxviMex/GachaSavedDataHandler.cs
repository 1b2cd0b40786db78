/*
 * Owns the saved state for all gachas: one GachaSavedData per gacha, plus the count of purchased
 * eggs. Levels are written to PlayerPrefs as soon as they change. The egg count is cached and
 * written only by SaveData, after UdpateEggCounter copies it from the egg.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityCore;

namespace IxviMex
{
    public class GachaSavedDataHandler
    {
        private const string KEY_EGGCOUNTER = "gachaeggcounter";

        private int eggCounter;

        private Dictionary<string, GachaSavedData> savedData;

        public GachaSavedDataHandler(Dictionary<string, GachaData> allGachaData)
        {
            savedData = new Dictionary<string,GachaSavedData>();

            foreach (string gName in allGachaData.Keys)
            {
                GachaData gData = allGachaData[gName];
                GachaSavedData gSaveData = new GachaSavedData(gData.name);
                // Entries are keyed by GachaData.name, not by the source dictionary key, and two
                // gachas with the same name make Add throw.
                savedData.Add(gSaveData.Name, gSaveData);
            }

            // A missing key reads as 0 eggs bought.
            eggCounter = PlayerPrefs.GetInt(KEY_EGGCOUNTER, 0);
        }

        public int EggCounter
        {
            get { return eggCounter; }
        }

        public void UdpateEggCounter (GachaEgg egg)
        {
            eggCounter = egg.Counter;
        }

        public void SaveData()
        {
            PlayerPrefs.SetInt(KEY_EGGCOUNTER, EggCounter);
        }

        public void SetGachaLevel (string name, int level)
        {
            if (savedData.ContainsKey(name))
            {
                GachaSavedData gData = savedData[name];
                gData.SetGachaLevel(level);
            }
        }

        public string GetInfo ()
        {
            string gachaInfo = "Egg Counter: " + EggCounter + "\n";
            foreach (string gName in savedData.Keys)
            {
                // Adds one line per gacha after the egg count, such as "NAME : 2".
                gachaInfo += gName + " : " + savedData[gName].Level + "\n";
            }

            return gachaInfo;
        }

        public List<string> GetEggGachas ()
        {
            List<string> gList = new List<string>();
            foreach (string gName in savedData.Keys)
            {
                // Level 0 means the gacha is not yet hatched, so these are the gachas an egg can
                // yield.
                if (savedData[gName].IsEgg())
                {
                    gList.Add(gName);
                }
            }

            return gList;
        }

        public GachaSavedData GetGachaData (string name)
        {
            if (savedData.ContainsKey(name))
                return savedData[name];

            return null;
        }
    }
}
