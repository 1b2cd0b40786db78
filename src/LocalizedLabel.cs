using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Sets the text of the UILabel beside it from localization keys. A string that is not a key is
/// shown as it is. The parts are kept, so a change of language (OnLocalize) writes them again.
/// </summary>
public class LocalizedLabel : MonoBehaviour
{
	private UILabel label;
	private readonly List<string> keys = new List<string>();
	private readonly List<object[]> arguments = new List<object[]>();
	private readonly List<string> suffixes = new List<string>();

	private UILabel Label
	{
		get {
			if (label == null) {
				label = GetComponent<UILabel>();
			}
			return label;
		}
	}

	/// <summary>
	/// Replaces the text with the localized key (or the text itself) formatted with args.
	/// </summary>
	public void FormatText(string keyOrText, params object[] args)
	{
		Clear();
		Add(keyOrText, args, string.Empty);
	}

	/// <summary>
	/// Adds the localized key and the suffix after the current text.
	/// </summary>
	public void FormatAppend(string keyOrText, string suffix)
	{
		Add(keyOrText, null, suffix);
	}

	public void Clear()
	{
		keys.Clear();
		arguments.Clear();
		suffixes.Clear();
		Refresh();
	}

	private void Add(string keyOrText, object[] args, string suffix)
	{
		keys.Add(keyOrText);
		arguments.Add(args);
		suffixes.Add(suffix);
		Refresh();
	}

	private void OnLocalize()
	{
		Refresh();
	}

	private void Refresh()
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < keys.Count; i++) {
			string value = string.IsNullOrEmpty(keys[i]) ? string.Empty : Localization.Get(keys[i]);
			if (string.IsNullOrEmpty(value)) {
				value = keys[i];
			}
			if (arguments[i] != null && arguments[i].Length > 0) {
				value = string.Format(value, arguments[i]);
			}
			text.Append(value).Append(suffixes[i]);
		}
		if (Label != null) {
			Label.text = text.ToString();
		}
	}
}
