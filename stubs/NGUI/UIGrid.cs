// Stands in for NGUI: UIGrid, lays its children out in cells of cellWidth x cellHeight, maxPerLine to a
// line (0: one line), in child order or sorted, skipping inactive children when hideInactive is on. It does
// so at Start, on Reposition(), and in the Update after repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement;
	public Sorting sorting;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;
	public System.Comparison<Transform> onCustomSort;

	protected virtual void Start() { Reposition(); }
	protected virtual void Update() { if (repositionNow) Reposition(); }

	public void AddChild(Transform trans, bool sort)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		var list = new List<Transform>();
		foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		System.Comparison<Transform> cmp = null;
		if (sorting == Sorting.Alphabetic) cmp = (a, b) => string.CompareOrdinal(a.name, b.name);
		else if (sorting == Sorting.Horizontal) cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
		else if (sorting == Sorting.Vertical) cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
		else if (sorting == Sorting.Custom) cmp = onCustomSort;
		if (cmp != null)
		{
			var order = new List<Transform>(list);
			list.Sort((a, b) => { int r = cmp(a, b); return r != 0 ? r : order.IndexOf(a).CompareTo(order.IndexOf(b)); });
		}
		int x = 0, y = 0;
		foreach (var t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}
}
