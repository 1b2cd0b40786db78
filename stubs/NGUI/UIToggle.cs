// Stands in for NGUI: UIToggle, a checkbox or (with a group) radio button. Enabled toggles are in the
// static list; an OnClick message flips it; a change after Start runs onChange with current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static BetterList<UIToggle> list = new BetterList<UIToggle>();
	public static UIToggle current;
	static UIToggle() { EngineHost.OnReset += () => list.Clear(); }

	public int group;
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;
	bool mStarted;

	public bool value
	{
		get => mIsActive;
		set
		{
			if (mStarted && mIsActive == value) return;
			if (mStarted && value && group != 0)
				foreach (var t in list.ToArray()) if (t != this && t.group == group) t.value = false;
			mIsActive = value;
			if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f;
			if (!mStarted) return;
			var before = current;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = before; }
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void Start() { mStarted = true; if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f; }

	void OnClick()
	{
		if (!enabled || (group != 0 && mIsActive)) return;
		var c = collider;
		if (c != null && !c.enabled) return;
		value = !mIsActive;
	}
}
