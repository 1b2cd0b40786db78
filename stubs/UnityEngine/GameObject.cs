// Stands in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, SendMessageOptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly bool live = Engine.templateDepth == 0;
		internal bool activeSelfFlag = true, keep, dying;
		readonly Transform tr;
		string tg = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			if (live) Engine.objects.Add(this); else Engine.templates.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => tr;
		public string tag
		{
			get => tg;
			// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is
			// not defined in the project's tag list.
			set => tg = value;
		}
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => activeSelfFlag && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.Refresh(this);
		}
		public bool CompareTag(string t) => tg == t;

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (live && c is Collider2D c2) Physics2D.colliders.Add(c2);
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			// Only m_Type0 of each RequireComponent is added here, unlike Unity, which also adds
			// the second and third required types.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Refresh(this, c);
			return c;
		}

		internal static bool Is(Component c, Type t) => t.IsInstanceOfType(c) && !c.destroyed;
		internal IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in tr.children.ToArray())
				foreach (var g in ch.gameObject.Tree(inactive)) yield return g;
		}
		public Component GetComponent(Type type) { foreach (var c in comps) if (Is(c, type)) return c; return null; }
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.Where(c => Is(c, typeof(T))).Cast<T>().ToArray();
		public Component GetComponentInChildren(Type type) => Tree(false).SelectMany(g => g.comps).FirstOrDefault(c => Is(c, type));
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).Where(c => Is(c, type)).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) =>
			Engine.Missing(Engine.Message(new[] { this }, methodName, value), methodName, options, this);
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			var l = new List<GameObject>();
			for (var t = tr; t != null; t = t.parent) l.Add(t.gameObject);
			Engine.Missing(Engine.Message(l, methodName, value), methodName, options, this);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) =>
			Engine.Missing(Engine.Message(Tree(false).ToList(), methodName, value), methodName, options, this);

		/// <summary>
		/// Empty in this stub, so the object's pose stays as it is, unlike Unity, which applies the
		/// clip's values at that time to the object.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) { }

		public Collider collider => GetComponent<Collider>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Camera camera => GetComponent<Camera>();

		public static GameObject Find(string name) => Engine.FindByPath(name);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag no live object carries gives an empty array here even when the tag is not defined,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(g => !g.destroyed && g.tg == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal virtual void EngineAwake() { }
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);

		public Collider collider => go.collider;
		public Collider2D collider2D => go.collider2D;
		public Renderer renderer => go.renderer;
		public Animation animation => go.animation;
		public Rigidbody2D rigidbody2D => go.rigidbody2D;
		public Camera camera => go.camera;
	}

	public class Behaviour : Component
	{
		internal bool en = true, onEnableCalled;
		internal virtual void EngineEnable(bool on) { }
		public bool enabled
		{
			get => en;
			set { if (en == value) return; en = value; Engine.Refresh(go, this); }
		}
		public bool isActiveAndEnabled => en && go != null && go.activeInHierarchy && onEnableCalled;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			return r == null ? null : Engine.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Call(so, "Awake", null, false);
			Engine.Call(so, "OnEnable", null, false);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		internal ScriptableObject CloneSO() { var n = (ScriptableObject)Activator.CreateInstance(GetType(), true); Cloner.CopyFields(this, n, null); return n; }
	}
}
