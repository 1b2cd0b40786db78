// Builder helpers for scene and prefab builders: objects, components, serialized fields (by name, through
// reflection, private [SerializeField] ones too), the generic Wire step, buttons, labels, cameras, clips.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Build
{
	const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// A GameObject named name under parent (scene root when null), active or not.
	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) { g.transform.parent = parent; g.layer = parent.gameObject.layer; }
		if (!active) g.SetActive(false);
		return g;
	}

	// A child object holding a T; fields as name/value pairs.
	public static T Go<T>(string name, Transform parent = null, params object[] fields) where T : Component => Add<T>(Go(name, parent), fields);

	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		var c = go.GetComponent<T>();
		if (c == null || typeof(T) != c.GetType()) c = go.AddComponent<T>();
		return Set(c, fields);
	}

	// Sets fields by name (name, value, name, value...), searching the base types too.
	public static T Set<T>(T target, params object[] fields)
	{
		for (int i = 0; i + 1 < fields.Length; i += 2) SetField(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	public static void SetField(object target, string name, object value)
	{
		var f = Field(target.GetType(), name) ?? throw new ArgumentException(target.GetType().Name + " has no field " + name);
		f.SetValue(target, Convert(value, f.FieldType));
	}

	public static object Get(object target, string name) => Field(target.GetType(), name)?.GetValue(target);

	static FieldInfo Field(Type t, string name)
	{
		for (; t != null; t = t.BaseType) { var f = t.GetField(name, Inst); if (f != null) return f; }
		return null;
	}

	static object Convert(object v, Type t)
	{
		if (v == null || t.IsInstanceOfType(v)) return v;
		if (t.IsEnum) return Enum.ToObject(t, v);
		var et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		if (et != null && v is IEnumerable e)
		{
			var items = e.Cast<object>().Select(x => Convert(x, et)).ToList();
			if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
			var l = (IList)Activator.CreateInstance(t);
			foreach (var x in items) l.Add(x);
			return l;
		}
		if (typeof(Component).IsAssignableFrom(t) && v is GameObject g) return g.GetComponent(t);
		if (t == typeof(GameObject) && v is Component c) return c.gameObject;
		return System.Convert.ChangeType(v, t);
	}

	// Serialized fields of a component's own (game) types: public or [SerializeField], not [NonSerialized].
	static IEnumerable<FieldInfo> Serialized(Type t)
	{
		for (; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(Inst))
				if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
					yield return f;
	}

	// For each serialized GameObject/component field (or array/list of them) left unset, a child named after
	// the field (arrays and lists: three children, field0..field2) with the field's component type; game
	// components made so are wired in turn (depth levels down). A UIButton field calls the component's
	// On<Field>Clicked (or On<Field>Click) method when there is one.
	public static T Wire<T>(T comp, int depth = 2) where T : Component
	{
		foreach (var f in Serialized(comp.GetType()))
		{
			var ft = f.FieldType;
			var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			var v = f.GetValue(comp);
			if (et != null)
			{
				if (!Makeable(et) || v is ICollection col && col.Count > 0) continue;
				f.SetValue(comp, Convert(Enumerable.Range(0, 3).Select(i => Make(comp, f.Name + i, et, depth)).ToList(), ft));
			}
			else if (Makeable(ft) && (v == null || v is Object o && o == null))
				f.SetValue(comp, Make(comp, f.Name, ft, depth));
		}
		return comp;
	}

	static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
	{
		{ typeof(Collider), typeof(BoxCollider) }, { typeof(Collider2D), typeof(BoxCollider2D) }, { typeof(Renderer), typeof(SpriteRenderer) },
		{ typeof(UIWidget), typeof(UISprite) }, { typeof(UIRect), typeof(UIPanel) }, { typeof(Behaviour), typeof(MonoBehaviour) },
	};

	static bool Makeable(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract || concrete.ContainsKey(t)) && t != typeof(MonoBehaviour) && t != typeof(Component);

	static object Make(Component owner, string name, Type t, int depth)
	{
		var g = Go(name, owner.transform);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		if (concrete.TryGetValue(t, out var ct)) t = ct;
		if (t == typeof(LocalizedLabel)) g.AddComponent<UILabel>();
		if (t == typeof(UIButton)) g.AddComponent<BoxCollider>();
		var c = g.AddComponent(t);
		if (c is UIButton b)
			foreach (var m in new[] { "On" + Cap(name) + "Clicked", "On" + Cap(name) + "Click" })
				if (owner is MonoBehaviour mb && Method(mb.GetType(), m)) { b.onClick.Add(new EventDelegate(mb, m)); break; }
		if (depth > 0 && t.Assembly != typeof(MonoBehaviour).Assembly) Wire(c, depth - 1);
		return c;
	}

	static string Cap(string s) => s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);

	static bool Method(Type t, string name)
	{
		for (; t != null; t = t.BaseType) if (t.GetMethod(name, Inst, null, Type.EmptyTypes, null) != null) return true;
		return false;
	}

	// A child with UIButton and BoxCollider whose click calls target.method (named after the method unless named).
	public static UIButton Button(Transform parent, MonoBehaviour target, string method, string name = null) => OnClick(Go(name ?? method, parent), target, method);

	// Makes an existing object a button calling target.method.
	public static UIButton OnClick(GameObject go, MonoBehaviour target, string method)
	{
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		var b = Add<UIButton>(go);
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	public static UILabel Label(Transform parent, string name, string text) => Go<UILabel>(name, parent, "mText", text);

	// The NGUI root of a scene's UI: "UI Root" (layer UI) with its camera "Camera" (Camera + UICamera);
	// with views, the ViewHandler sits on the root. Fills the context.
	public static Transform UIRoot(SceneContext ctx, bool views)
	{
		var root = Go("UI Root");
		root.layer = 5;
		Add<UIRoot>(root);
		Add<UIPanel>(root);
		var cam = Go<Camera>("Camera", root.transform, "orthographic", true, "orthographicSize", 1f);
		Add<UICamera>(cam.gameObject);
		ctx.UIRoot = root.transform;
		ctx.UICamera = cam;
		if (views) { Add<ViewHandler>(root); ctx.Views = root.transform; }
		return root.transform;
	}

	// The scene's main camera (tagged MainCamera, orthographic): what drag/press/move points go through.
	public static Camera MainCamera(SceneContext ctx, string name, float size, Transform parent = null)
	{
		var cam = Go<Camera>(name, parent, "orthographic", true, "orthographicSize", size);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		return ctx.Camera = cam;
	}

	// A panel under the views: an inactive (unless active) object with UIPanel and the view component T, wired.
	public static T Panel<T>(SceneContext ctx, string name, bool active = false, params object[] fields) where T : Component
	{
		var g = Go(name, ctx.Views ?? ctx.UIRoot, active);
		Add<UIPanel>(g);
		return Wire(Add<T>(g, fields));
	}

	// An animation clip added to the object's Animation, with events (time, function name) as pairs.
	public static AnimationClip Clip(GameObject go, string name, float length, params object[] events)
	{
		var a = Add<Animation>(go);
		var clip = new AnimationClip { name = name, length = length };
		for (int i = 0; i + 1 < events.Length; i += 2)
			clip.AddEvent(new AnimationEvent { time = System.Convert.ToSingle(events[i]), functionName = (string)events[i + 1] });
		a.AddClip(clip, name);
		return clip;
	}
}
