// The `screen` command: what the stand-in renderer would draw, as text (format in the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class ScreenText
{
	// Live objects active in the hierarchy, depth first, roots in creation order.
	public static IEnumerable<GameObject> Tree()
	{
		// The roots are copied into a list first, so later changes to LiveObjects do not disturb a
		// walk in progress.
		foreach (var r in EngineHost.LiveObjects.Where(g => g.transform.parent == null).ToList())
			foreach (var g in Walk(r.transform)) yield return g;
	}

	static IEnumerable<GameObject> Walk(Transform t)
	{
		// Returning here skips the whole subtree, so an inactive object hides all its descendants.
		if (!t.gameObject.activeInHierarchy) yield break;
		yield return t.gameObject;
		foreach (Transform c in t)
			foreach (var g in Walk(c)) yield return g;
	}

	/// <summary>
	/// Builds the path recursively from the root, e.g. "UI Root/Panel/Button".
	/// </summary>
	public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	/// <summary>
	/// Two decimals with a '.' point whatever the machine's culture, e.g. 1.5 gives "1.50".
	/// </summary>
	static string F(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);
	/// <summary>
	/// Newlines become \n so each label stays on one output line.
	/// </summary>
	static string Q(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

	public static void Print()
	{
		var objs = Tree().ToList();
		Console.WriteLine("screen " + Application.loadedLevelName);
		var byPanel = new Dictionary<UIPanel, List<string>>();
		var panels = new List<UIPanel>();
		foreach (var g in objs)
		{
			var p = g.GetComponent<UIPanel>();
			// A panel counts only if enabled and not faded out. Its list exists before its
			// children are reached, because the walk is depth first.
			if (p != null && p.enabled && p.finalAlpha > 0.001f) { panels.Add(p); byPanel[p] = new List<string>(); }
			var owner = g.GetComponentInParent<UIPanel>();
			// GetComponentInParent includes the object itself. Objects under no panel, or under a
			// hidden one, are dropped.
			if (owner == null || !byPanel.TryGetValue(owner, out var lines)) continue;
			var l = g.GetComponent<UILabel>();
			if (l != null && l.isVisible && l.text.Length > 0) lines.Add("  label " + Q(l.text));
			var b = g.GetComponent<UIButton>();
			if (b != null && b.isActiveAndEnabled && b.isEnabled) lines.Add("  button " + g.name);
			var sp = g.GetComponent<UISprite>();
			if (sp != null && sp.isVisible && !string.IsNullOrEmpty(sp.spriteName)) lines.Add("  sprite " + g.name + " " + sp.spriteName);
			var t = g.GetComponent<UIToggle>();
			if (t != null && t.isActiveAndEnabled) lines.Add("  toggle " + g.name + (t.value ? " on" : " off"));
		}
		foreach (var p in panels)
		{
			Console.WriteLine("panel " + PathOf(p.transform));
			foreach (var s in byPanel[p]) Console.WriteLine(s);
		}
		// Scene sprites are listed apart from the panels, with world position.
		foreach (var g in objs)
		{
			var r = g.GetComponent<SpriteRenderer>();
			if (r == null || !r.enabled) continue;
			var pos = g.transform.position;
			Console.WriteLine("sprite " + g.name + " " + (r.sprite != null ? r.sprite.name : "-") + " " + F(pos.x) + "," + F(pos.y));
		}
		foreach (var i in EngineHost.Gui) Console.WriteLine("gui " + i.Kind + " " + Q(i.Text));
		Console.WriteLine("end screen");
	}
}
