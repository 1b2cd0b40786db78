// Stands in for the Unity engine: the host side of the stand-in (not Unity API). The host program and the tests
// use it to play the part of the Unity player.
//
// Settings: AssetsFolder (the repo's Assets folder: Resources/ and StreamingAssets/ under it; by default the
//   nearest "Assets" folder above the working directory), DataFolder (PlayerPrefs.json, persistentDataPath),
//   IsDebugBuild, InternetReachability (NotReachable by default), LoopbackBaseUrl (the only http(s) base WWW may
//   reach, e.g. "http://127.0.0.1:8080"; none by default), ScreenWidth/ScreenHeight (640x960), Log (the log sink).
// Scenes: RegisterScene(name, builder). A scene load destroys every object not under DontDestroyOnLoad, then runs
//   the builder inside a loading scope: objects it creates are live, but Awake/OnEnable wait until the builder
//   returns, so the builder can set the serialized fields of the components it adds first. Start runs before
//   each behaviour's first Update. Build(action) gives the same scope outside a scene load.
// Prefabs: RegisterPrefab(path, builder) (RegisterAsset(path, builder) for other assets, e.g. a ScriptableObject
//   made with ScriptableObject.CreateInstance). On the first Resources.Load of that path the builder runs in a
//   template scope: every GameObject created there is a template (not live: no Awake/Update, not found by Find).
//   The builder returns the root; Instantiate makes live copies. Template(builder) makes such an object without
//   a path (for prefab references that a scene holds in a field). RegisterPrefabs(folder, builder) serves every
//   path directly in that folder: the builder gets the file name and returns null for a name it doesn't know. An animation event a clip carries is put back
//   with AnimationClip.AddEvent. A Sprite sheet is a Resources/<path>.sprites file (see Resources.cs).
// Engine rules worth knowing: Awake/OnEnable run when a live object becomes active (at once, or when the loading
//   scope ends); messages go to the most-derived method of that name, whatever its access; Destroy acts at the end
//   of the frame, DestroyImmediate at once, and a destroyed object (or a component made with `new`) == null;
//   SendMessage reaches active objects only; 2D triggers need a trigger collider and a non-kinematic Rigidbody2D
//   in the pair; collisions are not simulated; exceptions in messages and coroutines are logged, not thrown.
// Running: LoadFirstScene(name) loads at once; Frame() runs one frame of 1/30 s (input, Start, FixedUpdate,
//   trigger checks, Update, Invoke, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys, scene
//   loads); Run(seconds) runs frames for that long.
// Input: SetPointer(screen position in pixels, button held) and KeyDown(key) (down for the next frame only).
// Application messages: SendApplicationPause/Focus/Quit. QuitRequested is set by Application.Quit.
// GUI: Gui lists what OnGUI drew in the last frame; ClickGuiButton(text) makes the next frame's GUI button with
//   that text return true. LiveObjects lists the live objects. Reset() destroys everything and clears every static
//   state of the stand-in (settings and registrations too), then raises OnReset for the other stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string AssetsFolder = DefaultAssets();
		public static string DataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		public static bool IsDebugBuild;
		public static NetworkReachability InternetReachability = NetworkReachability.NotReachable;
		public static string LoopbackBaseUrl;
		public static int ScreenWidth = 640, ScreenHeight = 960;
		public static Action<LogType, string> Log = (t, s) => Console.WriteLine(t == LogType.Log ? s : t + ": " + s);
		public static bool QuitRequested;
		public static event Action OnReset;

		static string DefaultAssets()
		{
			for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static void RegisterScene(string name, Action builder) => Engine.scenes[name] = builder;
		public static void RegisterPrefab(string path, Func<GameObject> builder) => RegisterAsset(path, builder);
		public static void RegisterAsset(string path, Func<Object> builder) => Resources.prefabs[path.Replace('\\', '/').Trim('/')] = builder;
		public static void RegisterPrefabs(string folder, Func<string, GameObject> builder) => Resources.folders[folder.Replace('\\', '/').Trim('/')] = builder;
		public static GameObject Template(Func<GameObject> builder)
		{
			Engine.templateDepth++;
			try { return builder(); } finally { Engine.templateDepth--; }
		}
		public static void Build(Action builder)
		{
			Engine.BeginDefer();
			try { builder(); } finally { Engine.EndDefer(); }
		}
		public static void LoadFirstScene(string name)
		{
			if (!Engine.scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as " + name);
			Engine.LoadNow(name);
		}
		public static void Frame() => Engine.Frame();
		public static void Run(float seconds) { for (int i = (int)Math.Ceiling(seconds / Time.Step - 1e-4); i > 0; i--) Engine.Frame(); }

		public static void SetPointer(Vector2 screenPosition, bool held) { Input.pointer = screenPosition; Input.held = held; }
		public static void KeyDown(KeyCode key) => Input.nextDown.Add(key);

		public static void SendApplicationPause(bool paused) => Engine.SendAll("OnApplicationPause", paused);
		public static void SendApplicationFocus(bool focused) => Engine.SendAll("OnApplicationFocus", focused);
		public static void SendApplicationQuit() => Engine.SendAll("OnApplicationQuit", null);

		public static IReadOnlyList<GuiItem> Gui => GUI.shown;
		public static void ClickGuiButton(string text) => GUI.click = text;
		public static IEnumerable<GameObject> LiveObjects => Engine.objects.Where(g => !g.destroyed).ToList();

		public static void Reset()
		{
			Engine.Reset(); Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); GUI.Reset(); Physics2D.Reset(); Random.Reset();
			AssetsFolder = DefaultAssets(); DataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data");
			IsDebugBuild = false; InternetReachability = NetworkReachability.NotReachable; LoopbackBaseUrl = null;
			ScreenWidth = 640; ScreenHeight = 960; QuitRequested = false;
			Log = (t, s) => Console.WriteLine(t == LogType.Log ? s : t + ": " + s);
			OnReset?.Invoke();
		}
	}
}
