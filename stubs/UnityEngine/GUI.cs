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

	public static class GUI
	{
		internal static List<GuiItem> shown = new List<GuiItem>(), drawing = new List<GuiItem>();
		internal static string click, clicking;
		internal static void BeginFrame() { drawing = new List<GuiItem>(); clicking = click; click = null; }
		internal static void EndFrame() { shown = drawing; clicking = null; }
		internal static void Reset() { shown = new List<GuiItem>(); drawing = new List<GuiItem>(); click = clicking = null; }
		internal static bool Add(string kind, string text, Rect r)
		{
			drawing.Add(new GuiItem { Kind = kind, Text = text ?? "", Rect = r });
			if (kind != "Button" || clicking == null || clicking != text) return false;
			clicking = null;
			return true;
		}
		public static void Label(Rect position, string text) => Add("Label", text, position);
	}

	public static class GUILayout
	{
		static Rect area;
		public static void BeginArea(Rect screenRect) => area = screenRect;
		public static void EndArea() => area = default;
		/// <summary>
		/// These layout calls do nothing here, so every item drawn inside an area records the whole
		/// area rect, unlike Unity, which places each item within it.
		/// </summary>
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static bool Button(string text) => GUI.Add("Button", text, area);
		public static string TextArea(string text) { GUI.Add("TextArea", text, area); return text; }
	}
}
