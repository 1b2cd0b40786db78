// Stands in for NGUI: UICamera, the camera that turns touches into messages sent to the object touched
// (OnHover, OnPress, OnClick, OnDragStart, OnDrag, OnDragOver, OnDragOut, OnDragEnd, OnDrop).
// There is no raycasting here: the host names the object. Host API (stand-in only, not NGUI):
//   HostClick(go): OnPress(true), OnPress(false), OnClick to go; false (nothing sent) when go is missing,
//     inactive in the hierarchy, or its collider is off.
//   HostPress(go): OnPress(true) to go, which becomes the pressed object.
//   HostDrag(over, delta): OnDragStart (first time) then OnDrag(delta) to the pressed object; when the object
//     under the pointer changes to over: OnDragOut to the old one and OnDragOver to over (with the pressed object).
//   HostRelease(over): OnDragEnd to the pressed object if it was dragged, OnPress(false) to it, then OnDrop to
//     over if dragged, else OnClick when over is the pressed object.
// During delivery current (the first enabled UICamera), hoveredObject and isDragging are set.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static UICamera current;
	public static GameObject hoveredObject;
	public static bool isDragging;
	static GameObject mPressed;
	static UICamera() { EngineHost.OnReset += () => { current = null; hoveredObject = mPressed = null; isDragging = false; }; }

	static bool Reachable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		var c = go.GetComponent<Collider>();
		var c2 = go.GetComponent<Collider2D>();
		return (c == null || c.enabled) && (c2 == null || c2.enabled);
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		current = FindObjectOfType<UICamera>();
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	public static bool HostClick(GameObject go)
	{
		if (!Reachable(go)) return false;
		HostPress(go);
		HostRelease(go);
		return true;
	}

	public static bool HostPress(GameObject go)
	{
		if (!Reachable(go)) return false;
		mPressed = hoveredObject = go;
		isDragging = false;
		Notify(go, "OnPress", true);
		return true;
	}

	public static void HostDrag(GameObject over, Vector2 delta)
	{
		if (mPressed == null) return;
		if (!isDragging) { isDragging = true; Notify(mPressed, "OnDragStart", null); }
		Notify(mPressed, "OnDrag", delta);
		if (over != hoveredObject)
		{
			Notify(hoveredObject, "OnDragOut", mPressed);
			hoveredObject = Reachable(over) ? over : null;
			Notify(hoveredObject, "OnDragOver", mPressed);
		}
	}

	public static void HostRelease(GameObject over)
	{
		var pressed = mPressed;
		bool dragged = isDragging;
		hoveredObject = Reachable(over) ? over : null;
		if (dragged) Notify(pressed, "OnDragEnd", null);
		Notify(pressed, "OnPress", false);
		if (dragged) Notify(hoveredObject, "OnDrop", pressed);
		else if (pressed != null && hoveredObject == pressed) Notify(pressed, "OnClick", null);
		mPressed = null;
		isDragging = false;
	}
}
