// Stands in for NGUI: UIDragDropItem, an item that follows OnDrag deltas (in its parent's local units) from
// OnDragStart and, on OnDragEnd, is released on UICamera.hoveredObject; the release lays out its UIGrid again.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	protected bool mDragging;

	protected virtual void OnDragStart() { mDragging = enabled; }

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging) transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		var grid = transform.parent != null ? transform.parent.GetComponent<UIGrid>() : null;
		if (grid != null) grid.Reposition();
	}
}
