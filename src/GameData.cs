/*
 * A ScriptableObject asset loaded from Resources as "GameData" holds key and default pairs whose
 * current values are kept as strings in PlayerPrefs. Instance loads the asset and runs Initialize,
 * which reads every entry from PlayerPrefs. Entries flagged as UI data also pass their value to
 * UIDataManager on load and on save. The Set overloads store a text form and save at once, and the
 * typed getters parse it back, giving 0, 0f or false when parsing fails.
 */
using System;
using UnityEngine;

public class GameData : ScriptableObject
{
    /// <summary>
    /// Makes Initialize run only once per loaded asset.
    /// </summary>
    private bool initialized = false;
    public GameMetaData[] gameMetaData = new GameMetaData[0];
    
    #region Instance

    private static GameData _instance = null;

    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                // The asset must exist at the Resources path "GameData"; if it does not,
                // Resources.Load returns null and the next line throws.
                _instance = Resources.Load<GameData>("GameData");
                _instance.Initialize();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Searches the entries in order and returns the first whose key equals this one by ordinal
    /// comparison, or null if none matches.
    /// </summary>
    public GameMetaData this[string key]
    {
        get
        {
            for (int i = 0; i < this.gameMetaData.Length; i++)
            {
                if (this.gameMetaData[i].gameDataKey.Equals(key))
                    return this.gameMetaData[i];
            }
            return null;
        }
    }
    
    #endregion

    public void Initialize()
    {
        if (this.initialized)
            return;

        for (int i = 0; i < this.gameMetaData.Length; i++)
        {
            this.gameMetaData[i].Load();
        }

        this.initialized = true;
    }

    #region Helper Classes

    [Serializable]
    public class GameMetaData
    {
        public bool isUIData = false;
        public string gameDataKey = string.Empty;
        public string gameDataDefault = string.Empty;
        /// <summary>
        /// A private field without SerializeField, so Unity does not serialize it; it stays empty
        /// until Load fills it.
        /// </summary>
        private string gameDataValue = string.Empty;

        public void Set(int value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(float value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(bool value)
        {
            this.gameDataValue = value.ToString();
            this.Save();
        }

        public void Set(string value)
        {
            this.gameDataValue = value;
            this.Save();
        }
        
        public override string ToString()
        {
            return this.gameDataValue;
        }

        /// <summary>
        /// TryParse sets value to 0 on failure, so text such as "abc" reads as 0.
        /// </summary>
        public int ToInt()
        {
            int value = 0;
            int.TryParse(this.gameDataValue, out value);
            return value;
        }

        public float ToFloat()
        {
            float value = 0f;
            float.TryParse(this.gameDataValue, out value);
            return value;
        }

        public bool ToBool()
        {
            bool value = false;
            bool.TryParse(this.gameDataValue, out value);
            return value;
        }
        
        public void Load()
        {
            // Falls back to gameDataDefault when PlayerPrefs has no value for the key.
            this.gameDataValue = PlayerPrefs.GetString(this.gameDataKey, this.gameDataDefault);
            if (this.isUIData)
            {
                UIDataManager.Instance.ChangeValue(this.gameDataKey, this.gameDataValue);
            }
        }

        /// <summary>
        /// UI listeners are told first, then the value is written and PlayerPrefs.Save flushes it,
        /// once for every Set.
        /// </summary>
        public void Save()
        {
            if (this.isUIData)
            {
                UIDataManager.Instance.ChangeValue(this.gameDataKey, this.gameDataValue);
            }
            PlayerPrefs.SetString(this.gameDataKey, this.gameDataValue);
            PlayerPrefs.Save();
        }
    }

    #endregion
}
