// Stands in for the Unity engine: immediate-mode GUI. Nothing is drawn: each call is recorded for the frame
// (EngineHost.Gui), and EngineHost.ClickGuiButton(text) makes the next frame's button with that text return true.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GuiItem
	{
		public string Kind, Text;
		public Rect Rect;
		public override string ToString() => Kind + " \"" + Text + "\" " + Rect;
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public int fontSize;
		public bool wordWrap, richText = true;
		public TextAnchor alignment;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; wordWrap = other.wordWrap; alignment = other.alignment; } }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal static List<GuiItem> shown = new List<GuiItem>(), drawing = new List<GuiItem>();
		internal static string click, clicking;
		internal static void BeginFrame() { drawing = new List<GuiItem>(); clicking = click; click = null; }
		internal static void EndFrame() { shown = drawing; clicking = null; }
		internal static void Reset() { shown = new List<GuiItem>(); drawing = new List<GuiItem>(); click = clicking = null; color = Color.white; enabled = true; depth = 0; }
		internal static bool Add(string kind, string text, Rect r)
		{
			drawing.Add(new GuiItem { Kind = kind, Text = text ?? "", Rect = r });
			if (kind != "Button" || clicking == null || clicking != text || !enabled) return false;
			clicking = null;
			return true;
		}
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static void Label(Rect position, string text) => Add("Label", text, position);
		public static void Label(Rect position, string text, GUIStyle style) => Add("Label", text, position);
		public static void Label(Rect position, GUIContent content) => Add("Label", content?.text, position);
		public static void Box(Rect position, string text) => Add("Box", text, position);
		public static bool Button(Rect position, string text) => Add("Button", text, position);
		public static bool Button(Rect position, string text, GUIStyle style) => Add("Button", text, position);
		public static string TextField(Rect position, string text) { Add("TextField", text, position); return text; }
	}

	public static class GUILayout
	{
		internal static Rect area;
		public static void BeginArea(Rect screenRect) => area = screenRect;
		public static void EndArea() => area = default;
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Add("Label", text, area);
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Add("Button", text, area);
		public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Add("TextArea", text, area); return text; }
		public static string TextField(string text, params GUILayoutOption[] options) { GUI.Add("TextField", text, area); return text; }
	}
}
