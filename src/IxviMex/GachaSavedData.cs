/*
 * Persists one gacha's level in PlayerPrefs under "gachalevel_" plus its name. It reads the level
 * on construction and writes it on every SetGachaLevel. Level 0, the default when nothing is
 * stored, means the gacha is still an egg.
 */
using UnityEngine;

namespace IxviMex
{
    public class GachaSavedData
    {
        private const string KEY_LEVEL = "gachalevel_";

        private string name;
        private int level;

        public GachaSavedData(string gachaName)
        {
            name = gachaName;
            UpdateGachaLevel();
        }

        public string Name 
        {
            get {return name;}
        }

        public int Level
        {
            get {return level;}
        }

        public void UpdateGachaLevel ()
        {
            level = PlayerPrefs.GetInt(KEY_LEVEL + Name, 0);
        }

        public void SetGachaLevel(int level)
        {
            this.level = level;
            PlayerPrefs.SetInt(KEY_LEVEL + Name, Level);
        }

        public bool IsEgg ()
        {
            return (Level == 0);
        }
    }
}
