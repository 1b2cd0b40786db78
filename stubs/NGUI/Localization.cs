// Stands in for NGUI: Localization. Reads the TextAsset "Localization" (Resources) in NGUI's CSV form: a
// first row "KEY,<language>,<language>..." then one key a row, quoted fields allowed ("" is a quote, \n a
// line break). Get returns the text in the current language (the first column when that cell is empty), or
// the key itself when the key or the file is missing. The language is kept in PlayerPrefs "Language" and a
// change broadcasts OnLocalize down every UIRoot.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static string mLanguage;
	static int mIndex = -1;

	static Localization() { EngineHost.OnReset += () => { mDictionary = null; mLanguages = null; mLanguage = null; mIndex = -1; }; }

	static void Load()
	{
		if (mLanguages != null) return;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		var asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		var rows = ReadCSV(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
	}

	static List<List<string>> ReadCSV(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			char ch = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (ch != '"' || i == text.Length) sb.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
				else quoted = false;
			}
			else if (ch == '"' && sb.Length == 0) quoted = true;
			else if (ch == ',') { row.Add(sb.ToString().Replace("\\n", "\n")); sb.Clear(); }
			else if (ch == '\n')
			{
				row.Add(sb.ToString().Replace("\\n", "\n"));
				sb.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else if (ch != '\r') sb.Append(ch);
		}
		return rows;
	}

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get
		{
			if (mLanguage == null)
			{
				Load();
				mLanguage = PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : "English");
				mIndex = System.Array.IndexOf(mLanguages, mLanguage);
				if (mIndex < 0 && mLanguages.Length > 0) { mIndex = 0; mLanguage = mLanguages[0]; }
			}
			return mLanguage;
		}
		set
		{
			if (language == value || value == null) return;
			mLanguage = value;
			mIndex = System.Array.IndexOf(mLanguages, value);
			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize");
		}
	}

	public static string Get(string key)
	{
		if (language == null || key == null || mIndex < 0 || !mDictionary.TryGetValue(key, out var vals)) return key;
		string s = mIndex < vals.Length ? vals[mIndex] : "";
		return s.Length > 0 ? s : vals.Length > 0 ? vals[0] : key;
	}
}
