using System;
using System.Collections.Generic;

/// <summary>
/// Global event bus keyed by event name. It is a plain object, so it lives across scene loads.
/// An observer removed while an event is being posted is not called for the rest of that post.
/// </summary>
public class EventBroadcaster
{
	private static EventBroadcaster instance;
	public static EventBroadcaster Instance
	{
		get {
			if (instance == null) {
				instance = new EventBroadcaster();
			}
			return instance;
		}
	}

	private readonly Dictionary<string, List<Delegate>> observers = new Dictionary<string, List<Delegate>>();

	public void AddObserver(string eventName, Action action)
	{
		Add(eventName, action);
	}

	public void AddObserver(string eventName, Action<Parameters> action)
	{
		Add(eventName, action);
	}

	private void Add(string eventName, Delegate action)
	{
		List<Delegate> list;
		if (!observers.TryGetValue(eventName, out list)) {
			list = new List<Delegate>();
			observers[eventName] = list;
		}
		list.Add(action);
	}

	/// <summary>
	/// Removes every observer of the event, whoever added it.
	/// </summary>
	public void RemoveObserver(string eventName)
	{
		observers.Remove(eventName);
	}

	public void RemoveActionAtObserver(string eventName, Action action)
	{
		Remove(eventName, action);
	}

	public void RemoveActionAtObserver(string eventName, Action<Parameters> action)
	{
		Remove(eventName, action);
	}

	private void Remove(string eventName, Delegate action)
	{
		List<Delegate> list;
		if (observers.TryGetValue(eventName, out list)) {
			list.Remove(action);
		}
	}

	public void RemoveAllObservers()
	{
		observers.Clear();
	}

	public void PostEvent(string eventName)
	{
		PostEvent(eventName, null);
	}

	/// <summary>
	/// Observers without parameters are called too; observers with parameters get an empty set when
	/// the event is posted without any.
	/// </summary>
	public void PostEvent(string eventName, Parameters parameters)
	{
		List<Delegate> list;
		if (!observers.TryGetValue(eventName, out list)) {
			return;
		}
		if (parameters == null) {
			parameters = new Parameters();
		}
		foreach (Delegate action in list.ToArray()) {
			List<Delegate> current;
			if (!observers.TryGetValue(eventName, out current) || !current.Contains(action)) {
				continue;
			}
			Action plain = action as Action;
			if (plain != null) {
				plain();
			} else {
				((Action<Parameters>)action)(parameters);
			}
		}
	}
}
