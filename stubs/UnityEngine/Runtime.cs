// Stands in for the Unity engine: Time, Debug, Input, KeyCode, Screen, SystemInfo, Application, PlayerPrefs, LayerMask, Profiler, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;
		static float scale = 1;
		public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			// Every frame advances all clocks, including realtimeSinceStartup, by a fixed 1/30 s
			// whatever the wall clock did, unlike Unity, which measures the real frame time.
			unscaledDeltaTime = Step; deltaTime = Step * scale;
			time += deltaTime; unscaledTime += Step; realtimeSinceStartup += Step;
		}
		internal static void Reset() { scale = 1; time = unscaledTime = realtimeSinceStartup = deltaTime = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; }
	}

	public enum LogType { Error, Warning = 2, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild => EngineHost.IsDebugBuild;
		public static void Log(object message) => EngineHost.Log(LogType.Log, message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => EngineHost.Log(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogError(object message) => EngineHost.Log(LogType.Error, message?.ToString() ?? "Null");
		public static void LogException(Exception e) => EngineHost.Log(LogType.Exception, e.ToString());
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static Vector3 pointer;
		internal static bool held, wasHeld, down, up;
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>();
		internal static void BeginFrame()
		{
			down = held && !wasHeld; up = !held && wasHeld; wasHeld = held;
			// A key counts as held only in the frame it was pressed, because keysHeld is refilled
			// from the presses queued for that frame; in Unity, GetKey stays true for as long as
			// the key is down.
			keysHeld.Clear(); keysHeld.UnionWith(nextDown);
			keysDown.Clear(); keysDown.UnionWith(nextDown);
			nextDown.Clear();
		}
		internal static void EndFrame() { }
		internal static void Reset() { pointer = default; held = wasHeld = down = up = false; keysHeld.Clear(); keysDown.Clear(); nextDown.Clear(); }

		public static Vector3 mousePosition => pointer;
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Only button 0 is tracked here, so any other button always reads false, unlike Unity,
		/// which also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;
		public static bool GetKey(KeyCode k) => keysHeld.Contains(k) || k == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k) || k == KeyCode.Mouse0 && down;
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed values, unlike Unity, which reports the device the game runs on.
		/// </summary>
		public static string deviceUniqueIdentifier => "a1b2c3d4e5f60718293a4b5c6d7e8f90";
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
		public static int systemMemorySize => 2048;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string dataPath => EngineHost.AssetsFolder;
		public static string streamingAssetsPath => Path.Combine(EngineHost.AssetsFolder, "StreamingAssets");
		public static string persistentDataPath => EngineHost.DataFolder;
		public static bool isEditor => false;
		public static NetworkReachability internetReachability => EngineHost.InternetReachability;
		public static string loadedLevelName => Engine.loadedLevelName;
		public static void LoadLevel(string name) => Engine.RequestLoad(name, null);
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, op); return op; }
		/// <summary>
		/// The URL is only logged, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void Quit() { EngineHost.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> i = new Dictionary<string, int>(); public Dictionary<string, string> s = new Dictionary<string, string>(); }
		static Store data;
		static string FilePath => Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json");
		static Store D
		{
			get
			{
				if (data == null)
					data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				return data;
			}
		}
		internal static void Reset() => data = null;
		/// <summary>
		/// Each set or delete writes the file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		static void Set<T>(Dictionary<string, T> d, string k, T v) { DeleteKey(k); d[k] = v; Save(); }
		public static int GetInt(string key, int defaultValue = 0) => D.i.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.s.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Set(D.i, key, value);
		public static void SetString(string key, string value) => Set(D.s, key, value);
		public static bool HasKey(string key) => D.i.ContainsKey(key) || D.s.ContainsKey(key);
		public static void DeleteKey(string key) { D.i.Remove(key); D.s.Remove(key); Save(); }
		public static void DeleteAll() { data = new Store(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));
		}
	}

	public struct LayerMask
	{
		internal static readonly string[] names = new string[32];
		static LayerMask()
		{
			string[] n = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "UICameraEffects", "WorldMap", "CloudLevel", "HidingLayer", "GridSystemLayer" };
			Array.Copy(n, names, n.Length);
		}
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
	}

	public static class Profiler
	{
		/// <summary>
		/// This stub always reports 0, unlike Unity, which reports the object's memory use in
		/// profiling builds.
		/// </summary>
		public static int GetRuntimeMemorySize(Object o) => 0;
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
