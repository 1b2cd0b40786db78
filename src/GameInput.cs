using UnityEngine;

/// <summary>
/// Turns the pointer into the messages the board's elements handle: OnPress(true) to the element
/// under a new press; while held, OnDragOut to the element left and OnDragOver to the one entered;
/// on release OnPress(false) to the pressed element, and OnClick when the pointer never left it;
/// OnHover while nothing is pressed. With tutorial input on, the TutorialOn* twins are sent instead.
/// It reads the pointer each frame while touch is allowed; the tutorial drives it through
/// UpdateInput otherwise. It is made on first use when the scene has none.
/// </summary>
public class GameInput : MonoBehaviour
{
	private static GameInput instance;
	public static GameInput Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType<GameInput>();
				if (instance == null) {
					instance = new GameObject("GameInput").AddComponent<GameInput>();
				}
			}
			return instance;
		}
	}

	private static bool allowTouch;
	public static bool AllowTouch
	{
		get { return allowTouch; }
		set {
			allowTouch = value;
			if (value && instance == null) {
				// Made now, so that something reads the pointer.
				instance = Instance;
			}
		}
	}

	public static bool AllowTutorialInput { get; set; }

	private static float touchDelayEnd;
	/// <summary>
	/// True while DelayTouch holds input back; no new press starts meanwhile.
	/// </summary>
	public static bool TouchDelayed
	{
		get { return Time.time < touchDelayEnd; }
	}

	/// <summary>
	/// True from a press that hit no element until an element is pressed or dragged over.
	/// </summary>
	public bool NothingPressed { get; set; }

	private bool pressing;
	private bool leftPressed;
	private GameObject pressed;
	private GameObject over;
	private GameObject hovered;
	private int lastInputFrame = -1;
	private int lastClickFrame = -1;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	private void Update()
	{
		if (allowTouch) {
			UpdateInput();
		}
	}

	public void DelayTouch(float seconds)
	{
		touchDelayEnd = Mathf.Max(touchDelayEnd, Time.time + seconds);
	}

	/// <summary>
	/// Reads the pointer once a frame and sends the element messages.
	/// </summary>
	public void UpdateInput()
	{
		if (lastInputFrame == Time.frameCount) {
			return;
		}
		lastInputFrame = Time.frameCount;

		GravityElement element = ElementUnderPointer();
		GameObject target = element != null ? element.gameObject : null;

		if (!pressing && (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) && !TouchDelayed) {
			pressing = true;
			leftPressed = false;
			Send(hovered, "Hover", false);
			hovered = null;
			NothingPressed = true;
			pressed = over = target;
			Send(pressed, "Press", true);
		} else if (pressing && target != over) {
			Send(over, "DragOut", null);
			Send(target, "DragOver", null);
			over = target;
			leftPressed = true;
		}

		if (pressing && !Input.GetMouseButton(0)) {
			pressing = false;
			Send(pressed, "Press", false);
			if (!leftPressed && target == pressed) {
				Send(pressed, "Click", null);
			}
			pressed = over = null;
		} else if (!pressing && target != hovered) {
			Send(hovered, "Hover", false);
			Send(target, "Hover", true);
			hovered = target;
		}
	}

	/// <summary>
	/// Sends OnElementClick(true) (or its tutorial twin) to every element under the pointer, once a
	/// frame.
	/// </summary>
	public void MouseDownElements()
	{
		if (lastClickFrame == Time.frameCount) {
			return;
		}
		lastClickFrame = Time.frameCount;
		foreach (Collider2D hit in Physics2D.OverlapPointAll(CamUtils.MousePosInWorld())) {
			if (hit.GetComponent<GravityElement>() != null) {
				Send(hit.gameObject, "ElementClick", true);
			}
		}
	}

	private static GravityElement ElementUnderPointer()
	{
		GravityElement best = null;
		foreach (Collider2D hit in Physics2D.OverlapPointAll(CamUtils.MousePosInWorld())) {
			GravityElement element = hit.GetComponent<GravityElement>();
			if (element != null && (best == null || element.transform.position.z < best.transform.position.z)) {
				best = element;
			}
		}
		return best;
	}

	private static void Send(GameObject target, string message, object value)
	{
		if (target == null) {
			return;
		}
		string name = (AllowTutorialInput ? "TutorialOn" : "On") + message;
		if (value == null) {
			target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
