// Stands in for NGUI: UIButton, runs its onClick list on an OnClick message when enabled (component on and
// its collider, if any, on); shows normalSprite on its sprite in the normal state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var c = collider;
			if (c != null) return c.enabled;
			var c2 = collider2D;
			return c2 == null || c2.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var c = collider;
			var c2 = collider2D;
			if (c != null) c.enabled = value;
			else if (c2 != null) c2.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		var s = mWidget as UISprite;
		if (s != null && string.IsNullOrEmpty(normalSprite)) normalSprite = s.spriteName;
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		var s = mWidget as UISprite;
		if (s != null && state == State.Normal && !string.IsNullOrEmpty(normalSprite)) s.spriteName = normalSprite;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
}
