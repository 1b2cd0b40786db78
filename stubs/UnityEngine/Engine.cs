// Stands in for the Unity engine: the player loop (object registry, message dispatch, activation, coroutines,
// Invoke, destroy queue, scene loading). Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> templates = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static int templateDepth, deferDepth;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string loadedLevelName = "", pendingScene;
		internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		internal sealed class Inv { public MonoBehaviour owner; public string method; public float time; }

		internal static void Reset()
		{
			foreach (var g in objects.ToArray()) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); templates.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear(); doomed.Clear();
			templateDepth = deferDepth = 0; scenes.Clear(); loadedLevelName = ""; pendingScene = null; pendingOps.Clear();
		}

		// ---- activation ----
		internal static void BeginDefer() => deferDepth++;
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			while (pending.Count > 0)
			{
				var p = pending.ToArray();
				pending.Clear();
				foreach (var g in p) Refresh(g);
			}
		}

		internal static void Refresh(GameObject go, Component only = null)
		{
			if (go == null || go.destroyed || go.dying || !go.live) return;
			bool act = go.activeInHierarchy;
			if (act && deferDepth > 0) { if (!pending.Contains(go)) pending.Add(go); return; }
			foreach (var c in only != null ? new[] { only } : go.comps.ToArray())
			{
				Update(c, act);
				if (go.destroyed || go.dying || go.activeInHierarchy != act) return;
			}
			if (only == null)
				foreach (Transform ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
		}

		static void Update(Component c, bool act)
		{
			if (c.destroyed || c.go == null) return;
			var b = c as Behaviour;
			var m = c as MonoBehaviour;
			if (act)
			{
				if (!c.awoken)
				{
					c.awoken = true;
					if (m != null) { behaviours.Add(m); Call(m, "Awake", null, false); } else c.EngineAwake();
				}
				if (b == null || c.destroyed || !c.go.activeInHierarchy) return;
				if (b.en && !b.onEnableCalled) { b.onEnableCalled = true; if (m != null) Call(m, "OnEnable", null, false); else b.EngineEnable(true); }
				else if (!b.en && b.onEnableCalled) Disable(b);
			}
			else
			{
				if (b != null && b.onEnableCalled) Disable(b);
				if (m != null) StopCoroutines(m, x => true);
			}
		}

		static void Disable(Behaviour b)
		{
			b.onEnableCalled = false;
			if (b is MonoBehaviour m) Call(m, "OnDisable", null, false); else b.EngineEnable(false);
		}

		// ---- destroy ----
		internal static void Destroy(Object o, float t)
		{
			if (Object.Alive(o)) doomed.Add(new KeyValuePair<Object, float>(o, t <= 0 ? float.NegativeInfinity : Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject g) { DestroyTree(g); g.transform.Detach(); }
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				if (c is Behaviour b && b.onEnableCalled) Disable(b);
				if (c.awoken && c is MonoBehaviour m) Call(m, "OnDestroy", null, false);
				Gone(c);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			if (g.dying) return;
			g.dying = true;
			foreach (var c in g.comps.ToArray()) if (c is Behaviour b && b.onEnableCalled) Disable(b);
			foreach (var c in g.comps.ToArray()) if (c.awoken && c is MonoBehaviour m) Call(m, "OnDestroy", null, false);
			foreach (Transform ch in g.transform.children.ToArray()) DestroyTree(ch.gameObject);
			foreach (var c in g.comps) Gone(c);
			g.destroyed = true;
			if (!objects.Remove(g)) templates.Remove(g);
		}

		static void Gone(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour m) { StopCoroutines(m, x => true); invokes.RemoveAll(i => i.owner == m); }
		}

		static void RunDestroys()
		{
			var now = doomed.Where(d => d.Value <= Time.time).ToList();
			doomed.RemoveAll(d => d.Value <= Time.time);
			foreach (var d in now) DestroyNow(d.Key);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most-derived declaration with that name wins, whatever its access (as Unity does).
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out var r)) return r;
			for (var t = type; r == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (var m in t.GetMethods(All))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0) zero ??= m; else if (n == 1) one ??= m;
				}
				r = withArg ? one ?? zero : zero ?? one;
			}
			return methods[key] = r;
		}

		internal static bool Call(object target, string name, object arg, bool hasArg)
		{
			var m = FindMethod(target.GetType(), name, hasArg && arg != null);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				var pt = ps[0].ParameterType;
				if (!hasArg) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": it requires 1 parameter."); return true; }
				if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(arg)) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": wrong argument type"); return true; }
				args = new[] { arg };
			}
			try
			{
				var r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, name);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			return true;
		}

		internal static bool Message(IEnumerable<GameObject> gos, string name, object arg)
		{
			bool found = false;
			foreach (var g in gos.ToList())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.comps.ToArray())
						if (c is MonoBehaviour m && !m.destroyed && Call(m, name, arg, arg != null)) found = true;
			return found;
		}

		internal static void Missing(bool found, string name, SendMessageOptions o, GameObject go)
		{
			if (!found && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		static void Tick(string name)
		{
			foreach (var b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, name, null, false);
		}

		static void Starts()
		{
			foreach (var b in behaviours.ToArray())
				if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null, false); }
		}

		internal static void SendAll(string name, object arg)
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.isActiveAndEnabled) Call(b, name, arg, true);
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.go == null || !owner.go.live || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.done) return;
			if (!Object.Alive(co.owner) || !co.owner.go.activeInHierarchy) { Finish(co); return; }
			co.frame = Time.frameCount; co.phase = 0; co.until = 0; co.cond = null; co.waitFor = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (co.done) return;
			if (!more) { Finish(co); return; }
			switch (co.routine.Current)
			{
				case WaitForSeconds w: co.until = Time.time + w.seconds; break;
				case WaitForEndOfFrame _: co.phase = 2; break;
				case WaitForFixedUpdate _: co.phase = 1; break;
				case Coroutine c: if (!c.done) { co.waitFor = c; c.waiters.Add(co); } break;
				case AsyncOperation op: co.cond = () => op.isDone; break;
				case WWW w: co.cond = () => w.isDone; break;
				case IEnumerator e:
					var n = StartCoroutine(co.owner, e, null);
					if (n != null && !n.done) { co.waitFor = n; n.waiters.Add(co); }
					break;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (var w in co.waiters.ToArray()) if (w.waitFor == co) Step(w);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void RunCoroutines(int phase)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.phase != phase || co.waitFor != null) continue;
				if (phase == 0 && (co.frame == Time.frameCount || Time.time < co.until || co.cond != null && !co.cond())) continue;
				Step(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			if (FindMethod(owner.GetType(), method, false) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
			invokes.Add(new Inv { owner = owner, method = method, time = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.time < i.time) continue;
				if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
				invokes.Remove(i);
				Call(i.owner, i.method, null, false);
			}
		}

		// ---- frame ----
		internal static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			Starts();
			// FixedUpdate, the WaitForFixedUpdate resumes and the 2D physics step run exactly once
			// per frame here, whatever the frame's length; Unity runs them zero or more times a
			// frame at its fixed timestep.
			Tick("FixedUpdate");
			RunCoroutines(1);
			Physics2D.Step();
			Starts();
			Tick("Update");
			RunInvokes();
			RunCoroutines(0);
			Animation.TickAll();
			Tick("LateUpdate");
			GUI.BeginFrame();
			// OnGUI gets one call per frame here; Unity calls it once per GUI event, with at least
			// a layout and a repaint pass each frame.
			Tick("OnGUI");
			GUI.EndFrame();
			RunCoroutines(2);
			// Objects given to Destroy go after the end-of-frame coroutines here; Unity destroys
			// them before rendering, so such coroutines there already find them gone.
			RunDestroys();
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
			Input.EndFrame();
		}

		// ---- scenes ----
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); if (op != null) op.isDone = true; return; }
			pendingScene = name;
			if (op != null) pendingOps.Add(op);
		}

		internal static void LoadNow(string name)
		{
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
			behaviours.RemoveAll(b => b.destroyed);
			doomed.RemoveAll(d => !Object.Alive(d.Key));
			loadedLevelName = name;
			BeginDefer();
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { EndDefer(); }
			foreach (var op in pendingOps) { op.progress = 1; op.isDone = true; }
			pendingOps.Clear();
		}

		// ---- finding ----
		internal static IEnumerable<Object> Find(Type t, bool all)
		{
			var gos = all ? objects.Concat(templates) : objects.Where(g => g.activeInHierarchy);
			foreach (var g in gos.ToList())
			{
				if (g.destroyed) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps) if (GameObject.Is(c, t)) yield return c;
			}
		}

		internal static GameObject FindByPath(string name)
		{
			if (name == null) return null;
			var parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			parts = parts.Where(p => p.Length > 0).ToArray();
			if (parts.Length == 0) return null;
			foreach (var g in objects)
			{
				if (g.destroyed || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				var t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--) { t = t.parent; if (t == null || t.name != parts[i]) break; }
				if (i < 0 && (!rooted || t.parent == null)) return g;
			}
			return null;
		}
	}
}
