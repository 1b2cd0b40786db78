// Stands in for the Unity engine: UnityEngine.Object (null-on-destroy, Instantiate, Destroy, Find) and the clone copier.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine.Object: an object counts as null once destroyed, and a component also
	/// counts as null when it has no GameObject. Instantiate clones a GameObject tree by building
	/// fresh components, then copying their serialized fields with references remapped into the
	/// copy.
	/// </summary>
	[Flags]
	public enum HideFlags { DontSave = 52 }

	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string nm = "";
		internal bool destroyed;
		public virtual string name { get => nm; set => nm = value; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";
		// A component made with `new` instead of AddComponent has no object behind it and compares equal to null, as in Unity.
		internal static bool Alive(Object o) => !(o is null) && !o.destroyed && !(o is Component c && c.go is null);
		public static bool operator ==(Object a, Object b) { bool x = Alive(a), y = Alive(b); return x && y ? ReferenceEquals(a, b) : x == y; }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored and the object is destroyed either way; Unity refuses
		/// to destroy assets unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => Engine.Find(type, false).ToArray();
		internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
	}

	// Instantiate: a fresh object per component (field initialisers run), then the serialized fields copied,
	// references into the copied hierarchy remapped to the copies.
	static class Cloner
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object a = original is ScriptableObject so ? so.CloneSO() : original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Engine.BeginDefer();
			GameObject root;
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in map.ToList())
					if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
				root.name = src.name + "(Clone)";
				var t = root.transform;
				t.localPosition = pos ?? src.transform.position;
				t.localRotation = rot ?? src.transform.rotation;
				t.localScale = src.transform.localScale;
				Engine.Refresh(root);
			}
			finally { Engine.EndDefer(); }
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic; go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).en = b.en;
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.children.ToArray())
			{
				var cg = CloneTree(ch.gameObject, map);
				var ct = cg.transform;
				ct.SetParent(go.transform, false);
				ct.localPosition = ch.localPosition; ct.localRotation = ch.localRotation; ct.localScale = ch.localScale;
			}
			return go;
		}

		static bool EngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

		// Serialized fields: for game types public or [SerializeField], not static/const/readonly/[NonSerialized];
		// for engine components every field but [NonSerialized] (engine bookkeeping is kept in the base classes).
		static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out var r)) return r;
				var l = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
					foreach (var f in t.GetFields(F))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!EngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						if (!Serializable(f.FieldType, EngineType(t))) continue;
						l.Add(f);
					}
				return fieldCache[type] = l.ToArray();
			}
		}

		static bool Serializable(Type t, bool engine)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Jagged arrays and lists of lists pass this check and get copied, whereas Unity does
			// not serialize nested arrays or lists, so a Unity clone keeps its constructed value
			// for them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), engine);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], engine);
			if (EngineType(t) && t.IsValueType) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t == typeof(object)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (engine && EngineType(t));
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : v;
			var t = v.GetType();
			// Past eight levels of nesting the same object is returned and thus shared by original
			// and clone; Unity gives a clone its own instances of serialized plain classes.
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l) n.Add(Copy(e, map, depth + 1));
				return n;
			}
			if (t.IsValueType && EngineType(t)) return v;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
