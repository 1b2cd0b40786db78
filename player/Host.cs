// The host's registry and commands. Builders are found by attribute over this assembly:
//   [Scene("Name")] static void M(SceneContext ctx)      builds a scene's base objects;
//   [ScenePart("Name")] static void M(SceneContext ctx)  adds objects to that scene after its base (any file);
//   [Prefab("Resources/path")] static GameObject M()     a prefab (or other asset: return an Object);
//   [Prefab("folder")] static GameObject M(string name)  every prefab of a folder by name (null: unknown).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)] public sealed class SceneAttribute : Attribute { public readonly string Name; public SceneAttribute(string name) { Name = name; } }
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ScenePartAttribute : Attribute { public readonly string Name; public ScenePartAttribute(string name) { Name = name; } }
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class PrefabAttribute : Attribute { public readonly string Path; public PrefabAttribute(string path) { Path = path; } }

// What a scene builder hands to the parts of its scene.
public sealed class SceneContext
{
	public string Name;
	public Transform UIRoot;	// the NGUI root of the scene's UI
	public Transform Views;		// the ViewHandler's object: panels (View) go under it
	public Camera UICamera;		// the camera of the UI root
	public Camera Camera;		// the scene's main camera, if it has one
}

public static class Host
{
	static Vector3 pointer;

	public static void RegisterAll()
	{
		var parts = new Dictionary<string, List<MethodInfo>>();
		var scenes = new Dictionary<string, MethodInfo>();
		var methods = typeof(Host).Assembly.GetTypes().OrderBy(t => t.FullName)
			.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(m => m.Name));
		foreach (var m in methods)
		{
			foreach (var a in m.GetCustomAttributes<ScenePartAttribute>())
			{
				if (!parts.TryGetValue(a.Name, out var l)) parts[a.Name] = l = new List<MethodInfo>();
				l.Add(m);
			}
			var s = m.GetCustomAttribute<SceneAttribute>();
			if (s != null) scenes[s.Name] = m;
			foreach (var p in m.GetCustomAttributes<PrefabAttribute>())
			{
				var mi = m;
				if (mi.GetParameters().Length == 1) EngineHost.RegisterPrefabs(p.Path, n => (GameObject)mi.Invoke(null, new object[] { n }));
				else EngineHost.RegisterAsset(p.Path, () => (UnityEngine.Object)mi.Invoke(null, null));
			}
		}
		foreach (var kv in scenes)
		{
			var name = kv.Key;
			var builder = kv.Value;
			EngineHost.RegisterScene(name, () =>
			{
				var ctx = new SceneContext { Name = name };
				builder.Invoke(null, new object[] { ctx });
				if (parts.TryGetValue(name, out var l))
					foreach (var p in l) p.Invoke(null, new object[] { ctx });
			});
		}
	}

	// Runs one command line; false when the host should stop.
	public static bool Run(string line)
	{
		var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		var arg = line.Substring(w[0].Length).Trim();
		float[] n = w.Skip(1).Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
		switch (w[0])
		{
			case "wait":
				if (n.Length != 1 || float.IsNaN(n[0])) return Say("usage: wait SECONDS");
				EngineHost.Run(n[0]);
				return true;
			case "click": return Click(arg);
			case "drag":
				if (n.Length < 4 || n.Length % 2 != 0 || n.Any(float.IsNaN)) return Say("usage: drag X Y X Y ...");
				for (int i = 0; i < n.Length; i += 2) if (!Point(n[i], n[i + 1], true, i == 0 ? 1 : 2)) return true;
				return Release();
			case "press":
			case "move":
				if (n.Length != 2 || n.Any(float.IsNaN)) return Say("usage: " + w[0] + " X Y");
				Point(n[0], n[1], true, 1);
				return true;
			case "release": return Release();
			case "key":
				if (!Enum.TryParse<KeyCode>(arg, true, out var k)) return Say("unknown key: " + arg);
				EngineHost.KeyDown(k);
				EngineHost.Frame();
				return true;
			case "screen": ScreenText.Print(); return true;
			case "pause":
			case "resume":
				EngineHost.SendApplicationPause(w[0] == "pause");
				EngineHost.Frame();
				Console.WriteLine("notifications: " + EtceteraAndroid.scheduledNotifications.Count + " scheduled");
				return true;
			case "quit": Quit(); return false;
			default: return Say("unknown command: " + w[0] + " (wait, click, drag, press, move, release, key, screen, pause, resume, quit)");
		}
	}

	static bool Say(string s) { Console.WriteLine("? " + s); return true; }

	public static void Quit()
	{
		EngineHost.SendApplicationQuit();
		PlayerPrefs.Save();
	}

	// NGUI click on the first active object of that name or path (hierarchy order), then one frame.
	static bool Click(string name)
	{
		var found = Find(name);
		if (found.Count == 0 && EngineHost.Gui.Any(i => i.Kind == "Button" && i.Text == name)) { EngineHost.ClickGuiButton(name); EngineHost.Frame(); return true; }
		if (found.Count == 0) return Say("click: no active object " + name);
		if (found.Count > 1) Console.WriteLine("(" + found.Count + " active objects match " + name + "; clicked " + ScreenText.PathOf(found[0].transform) + ")");
		if (!UICamera.HostClick(found[0])) return Say("click: " + name + " doesn't take clicks (its collider is off)");
		EngineHost.Frame();
		return true;
	}

	// Active objects whose name (or trailing path "A/B/C") matches, in hierarchy order.
	public static List<GameObject> Find(string path)
	{
		var parts = path.Split('/').Where(p => p.Length > 0).ToArray();
		return parts.Length == 0 ? new List<GameObject>() : ScreenText.Tree().Where(g => Matches(g.transform, parts)).ToList();
	}

	static bool Matches(Transform t, string[] parts)
	{
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != parts[i]) return false;
		return true;
	}

	// Puts the engine pointer at a world point (through Camera.main) and runs frames.
	static bool Point(float x, float y, bool held, int frames)
	{
		var cam = Camera.main;
		if (cam == null) return !Say("no main camera to place the pointer");
		pointer = cam.WorldToScreenPoint(new Vector3(x, y, 0));
		EngineHost.SetPointer(pointer, held);
		for (int i = 0; i < frames; i++) EngineHost.Frame();
		return true;
	}

	static bool Release()
	{
		EngineHost.SetPointer(pointer, false);
		EngineHost.Frame();
		return true;
	}
}
