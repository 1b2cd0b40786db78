// Stands in for NGUI: TweenColor, tweens the colour of the widget on its object, else of its SpriteRenderer.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	Color mColor = Color.white;

	public Color value
	{
		get
		{
			var w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			var s = GetComponent<SpriteRenderer>();
			return s != null ? s.color : mColor;
		}
		// NGUI's TweenColor also tints a Renderer's material or a Light. This stub only sets a
		// widget or a SpriteRenderer, and otherwise just keeps the colour.
		set
		{
			mColor = value;
			var w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			var s = GetComponent<SpriteRenderer>();
			if (s != null) s.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
