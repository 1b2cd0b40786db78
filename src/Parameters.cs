using System.Collections.Generic;

/// <summary>
/// Named values carried by an event. A getter returns its default when the key is missing or holds
/// a value of another type.
/// </summary>
public class Parameters
{
	private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

	public void PutExtra(string key, int value)
	{
		extras[key] = value;
	}

	public void PutExtra(string key, float value)
	{
		extras[key] = value;
	}

	public void PutExtra(string key, bool value)
	{
		extras[key] = value;
	}

	public void PutExtra(string key, string value)
	{
		extras[key] = value;
	}

	public void PutObjectExtra(string key, object value)
	{
		extras[key] = value;
	}

	public int GetIntExtra(string key, int defaultValue)
	{
		return Get(key, defaultValue);
	}

	public float GetFloatExtra(string key, float defaultValue)
	{
		return Get(key, defaultValue);
	}

	public bool GetBoolExtra(string key, bool defaultValue)
	{
		return Get(key, defaultValue);
	}

	public string GetStringExtra(string key, string defaultValue)
	{
		return Get(key, defaultValue);
	}

	public object GetObjectExtra(string key)
	{
		object value;
		extras.TryGetValue(key, out value);
		return value;
	}

	private T Get<T>(string key, T defaultValue)
	{
		object value;
		if (extras.TryGetValue(key, out value) && value is T) {
			return (T)value;
		}
		return defaultValue;
	}
}
