/*
 * Stores named integer scores as a list of key/value pairs that JsonFx reads and writes as a JSON
 * array. Every lookup is a linear scan that matches the first pair with the key. Load reads the
 * file through FileManager, while Save writes under Application.dataPath in StreamingAssets.
 */
using JsonFx.Json;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;
using UnityEngine;

[Serializable]
[JsonName("ScoreData")]
public class ScoreData {

	private const string STREAM_PATH = "ScoreData/";
	private const string FILE_EXT = ".json";
	/// <summary>
	/// Built once during static initialization from Application.dataPath.
	/// </summary>
	private static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;
	private const string FILENAME = "scoredata"; //file is always called scoredata.json

	/// <summary>
	/// This is a list, not a dictionary, so a loaded file can hold repeated keys, and lookups use
	/// only the first match.
	/// </summary>
	[SerializeField]
	private List<ScoreDataPair> scoreList = new List<ScoreDataPair>();

	[Serializable]
	[JsonName("ScoreDataPair")]
	public class ScoreDataPair
	{
		public string key;
		public int value;
	}
	
	/// <summary>
	/// Excluded from JSON. On a missing key, Find returns null and reading or setting value throws
	/// NullReferenceException, so check Exists first.
	/// </summary>
	[JsonIgnore]
	public int this[string key]{
		get{return Get(key);}
		set{Set(key, value);}
	}

	public bool Exists(string key){
		return scoreList.Exists(sd => sd.key == key);
	}

	/// <summary>
	/// Never overwrites an existing key; use Set to change a value.
	/// </summary>
	public void Add(string key, int value){
		if(Exists(key)){
			return;
		}

		scoreList.Add(new ScoreDataPair(){
			value = value,
			key = key
		});
	}

	public void Set(string key, int value){
		scoreList.Find(sd => sd.key == key).value = value;
	}

	public int Get(string key){
		return scoreList.Find(sd => sd.key == key).value;
	}

	public void Remove(string key){
		// For a missing key, Find returns null, and removing null leaves the list unchanged.
		scoreList.Remove(scoreList.Find(sd => sd.key == key));
	}

	public void Remove(ScoreDataPair data){
		scoreList.Remove(data);
	}

	public void Save(){
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;
		settings.TypeHintName = "__Type";

		// Writes only the pair list, as scoredata.json, with pretty printing.
		JsonWriter writer = new JsonWriter(BASE_PATH + FILENAME.ToLower() + FILE_EXT, settings);
		writer.Write (scoreList);
		writer.TextWriter.Flush();
		writer.TextWriter.Close();
	}

	public static ScoreData Load(){
		string jsonString = FileManager.LoadAppFile(STREAM_PATH + FILENAME + FILE_EXT);
		jsonString = jsonString.Trim();
				
		JsonReaderSettings settings = new JsonReaderSettings ();
		settings.TypeHintName = "__Type";
		JsonReader reader = new JsonReader (jsonString);
		
		ScoreData scoreData = new ScoreData();
		// Reads an array of pairs, matching the list that Save writes.
		scoreData.scoreList.AddRange(reader.Deserialize<ScoreDataPair[]>());

		return scoreData;
	}

	public IEnumerable GetScoreList(){
		return scoreList;
	}

	/// <summary>
	/// Counts pairs with this key; this is at most 1 through Add, but more is possible from a
	/// loaded file.
	/// </summary>
	public int Count(string key){
		return scoreList.FindAll(sd => sd.key == key).Count;
	}

	public int Count(){
		return scoreList.Count();
	}
}
