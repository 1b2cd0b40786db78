// Stands in for NGUI: TweenAlpha, tweens the alpha of the UIRect (widget or panel) on its object, else of
// its SpriteRenderer.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	float mAlpha = 1f;

	public float value
	{
		get
		{
			var r = GetComponent<UIRect>();
			if (r != null) return r.alpha;
			var s = GetComponent<SpriteRenderer>();
			return s != null ? s.color.a : mAlpha;
		}
		set
		{
			mAlpha = value;
			var r = GetComponent<UIRect>();
			if (r != null) { r.alpha = value; return; }
			var s = GetComponent<SpriteRenderer>();
			if (s != null) { var c = s.color; c.a = value; s.color = c; }
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
