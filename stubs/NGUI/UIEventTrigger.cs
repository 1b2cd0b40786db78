// Stands in for NGUI: UIEventTrigger, runs the delegate list that matches each UICamera message it gets.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); } finally { current = null; }
	}

	void OnHover(bool isOver) { Run(isOver ? onHoverOver : onHoverOut); }
	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnClick() { Run(onClick); }
	void OnDragStart() { Run(onDragStart); }
	void OnDragEnd() { Run(onDragEnd); }
	void OnDragOver(GameObject go) { Run(onDragOver); }
	void OnDragOut(GameObject go) { Run(onDragOut); }
	void OnDrag(Vector2 delta) { Run(onDrag); }
}
