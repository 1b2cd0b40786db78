// Stands in for NGUI: UIButtonColor, tints the widget of tweenTarget by state (normal, hover, pressed,
// disabled) on OnHover/OnPress messages.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState;
	protected UIWidget mWidget;
	Color mDefaultColor;
	bool mInit;

	public State state { get => mState; set => SetState(value, false); }
	public virtual bool isEnabled { get => enabled; set => enabled = value; }

	protected virtual void Awake() { if (!mInit) OnInit(); }

	protected virtual void OnInit()
	{
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	/// <summary>
	/// The instant argument is ignored here, so the colour is set at once. NGUI instead tweens to
	/// it over the button's duration unless instant is true.
	/// </summary>
	public virtual void SetState(State state, bool instant)
	{
		if (!mInit) OnInit();
		mState = state;
		if (mWidget != null) mWidget.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
	}

	protected virtual void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}
