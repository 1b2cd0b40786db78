/*
 * Runs the normal drop handling, then broadcasts a drag-release event.
 */
using UnityEngine;

public class CustomDragItem : UIDragDropItem
{
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_DRAG_ITEM_RELEASED);
    }
}
