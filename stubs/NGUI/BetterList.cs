// Stands in for NGUI: BetterList<T>, NGUI's growable list (used for UIToggle.list).
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> items = new List<T>();
	public void Add(T item) => items.Add(item);
	public bool Remove(T item) => items.Remove(item);
	public void Clear() => items.Clear();
	public T[] ToArray() => items.ToArray();
	public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
