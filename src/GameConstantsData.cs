/*
 * Holds game constants as a list of entries, each with a key, a type tag and a value, read from a
 * JSON file through FileManager and written with JsonFx. Load deserializes the entries and then
 * turns each value into an int, float, bool or string according to its tag, so Get<T> can unbox it
 * with a cast. Add and Set take the tag from the generic type argument. Every lookup by key is a
 * linear search of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Serializable, JsonName("GameConstantsData")]
public class GameConstantsData
{
    private const string STREAM_PATH = "ConstantsData/";
    private const string FILE_EXT = ".json";
    private const string FILENAME = "constantsdata";
    /// <summary>
    /// Save writes to this absolute path under Application.dataPath, while Load reads the relative
    /// path through FileManager.
    /// </summary>
    private static string BASE_PATH = Application.dataPath + "/StreamingAssets/ConstantsData/";

    /// <summary>
    /// Stored with each entry; Load uses it to choose how to parse the value's text form.
    /// </summary>
    public enum DataTypes
    {
        INT,
        FLOAT,
        BOOL,
        STRING
    }

    [SerializeField]
    private List<DataEntry> constantsList = new List<DataEntry>();

    [Serializable, JsonName("DataEntry")]
    public class DataEntry
    {
        public string key;
        public DataTypes type;
        /// <summary>
        /// After Load this holds a boxed int, float or bool, or a string, matching the type tag.
        /// </summary>
        public object value;
    }

    public GameConstantsData()
    {
    }

    /// <summary>
    /// Marked JsonIgnore so JSON serialization skips it; the index follows the list's current
    /// order.
    /// </summary>
    [JsonIgnore]
    public DataEntry this[int i]
    {
        get { return constantsList[i]; }
    }

    public bool Exists(string key)
    {
        return constantsList.Exists(delegate(DataEntry sd) { return sd.key == key; });
    }

    /// <summary>
    /// Does nothing when the key already exists. The tag comes from T while value is any object, so
    /// the two are not checked against each other.
    /// </summary>
    public void Add<T>(string key, object value)
    {
        if (Exists(key))
        {
            return;
        }
        constantsList.Add(new DataEntry() { value = value, key = key, type = GetDataType<T>() });
    }

    /// <summary>
    /// The key must already exist; otherwise Find returns null and setting the value throws
    /// NullReferenceException.
    /// </summary>
    public void Set<T>(string key, T value)
    {
        DataEntry entry = constantsList.Find(delegate(DataEntry sd) { return sd.key == key; });
        entry.value = value;
        entry.type = GetDataType<T>();
    }

    /// <summary>
    /// Only int, float, bool and string are mapped; any other T throws NotImplementedException.
    /// </summary>
    private DataTypes GetDataType<T>()
    {
        if (typeof(T) == typeof(int))
        {
            return DataTypes.INT;
        }
        else if (typeof(T) == typeof(float))
        {
            return DataTypes.FLOAT;
        }
        else if (typeof(T) == typeof(bool))
        {
            return DataTypes.BOOL;
        }
        else if (typeof(T) == typeof(string))
        {
            return DataTypes.STRING;
        }

        throw new System.NotImplementedException("Support for " + typeof(T).ToString() + " not yet implemented");
    }

    /// <summary>
    /// The cast unboxes, so T must match the stored type exactly: an INT entry read as float throws
    /// InvalidCastException. A missing key throws NullReferenceException.
    /// </summary>
    public T Get<T>(string key)
    {
        return (T) constantsList.Find(delegate(DataEntry sd) { return sd.key == key; }).value;
    }

    /// <summary>
    /// Removes the first entry with the key; when there is none, Remove gets null and nothing
    /// changes.
    /// </summary>
    public void Remove(string key)
    {
        constantsList.Remove(constantsList.Find(delegate(DataEntry sd) { return sd.key == key; }));
    }

    public void Remove(DataEntry data)
    {
        constantsList.Remove(data);
    }

    /// <summary>
    /// Writes only the entry list, pretty-printed and with "__Type" as the type hint name, then
    /// flushes and closes the writer.
    /// </summary>
    public void Save()
    {
        JsonWriterSettings jsonWriterSettings = new JsonWriterSettings();
        jsonWriterSettings.PrettyPrint = true;
        jsonWriterSettings.TypeHintName = "__Type";

        JsonWriter writer = new JsonWriter(BASE_PATH + FILENAME.ToLower() + FILE_EXT, jsonWriterSettings);

        writer.Write(constantsList);
        writer.TextWriter.Flush();
        writer.TextWriter.Close();
    }

    public static GameConstantsData Load()
    {
        string json = FileManager.LoadAppFile(STREAM_PATH + FILENAME.ToLower() + FILE_EXT);
        json = json.Trim();

        JsonReaderSettings readerSettings = new JsonReaderSettings();
        readerSettings.TypeHintName = "__Type";

        JsonReader reader = new JsonReader(json);

        GameConstantsData constantsData = new GameConstantsData();
        constantsData.constantsList.AddRange(reader.Deserialize<DataEntry[]>());

        // Each value is converted through its text form, so whatever form deserialization left it
        // in becomes the exact type its tag names.
        foreach (DataEntry data in constantsData.constantsList)
        {
            string val = data.value.ToString();
            switch (data.type)
            {
                case DataTypes.INT:
                {
                    data.value = int.Parse(val);
                    break;
                }
                case DataTypes.FLOAT:
                {
                    data.value = float.Parse(val);
                    break;
                }
                case DataTypes.BOOL:
                {
                    data.value = bool.Parse(val);
                    break;
                }
                case DataTypes.STRING:
                {
                    data.value = val;
                    break;
                }
            }
        }


        return constantsData;
    }

    /// <summary>
    /// Sorts the stored list in place by key, so the indexer and IndexOf see sorted order
    /// afterwards.
    /// </summary>
    public IEnumerable GetConstantsList()
    {
        constantsList.Sort((x, y) => x.key.CompareTo(y.key));
        return constantsList;
    }

    public int IndexOf(DataEntry pair)
    {
        return constantsList.IndexOf(pair);
    }

    /// <summary>
    /// Add blocks duplicate keys, but Load does not check for them, so this count can be above 1.
    /// </summary>
    public int Count(string key)
    {
        return constantsList.FindAll(delegate(DataEntry sd) { return sd.key == key; }).Count;
    }

    public int Count()
    {
        return constantsList.Count;
    }
}
