// Stands in for the Unity engine: legacy Animation (states timed over frames, clip events fired, queued clips),
// Animator (state name and parameters kept, normalizedTime advancing, the state a bool leads to), ParticleSystem
// (state and particles kept). Nothing is posed or drawn. AnimationClip.AddEvent lets a prefab builder put back
// the events a clip carries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WrapMode also has Once and Clamp (both 1); here any mode but Loop, PingPong and
	/// ClampForever ends the state, and PingPong is timed like Loop, never running back.
	/// </summary>
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>
		/// A settable field here, 1 s unless set; Unity's length is read-only, taken from the
		/// clip's curves.
		/// </summary>
		public float length = 1f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> evts = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) => evts.Add(e);
	}

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public WrapMode wrapMode;
		[NonSerialized] internal bool enabled;
		[NonSerialized] float t;
		public float time { get => t; set => t = value; }
		public float length => clip != null ? clip.length : 0;
		WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
		bool Loops => Wrap == WrapMode.Loop || Wrap == WrapMode.PingPong;

		// Moves time on by dt; fires clip events passed on the way; ends a clip that doesn't loop.
		internal void Advance(float dt, GameObject go)
		{
			if (!enabled || clip == null) return;
			float from = t, len = length;
			t += dt * speed;
			foreach (var e in clip.evts.ToArray())
				if (Passed(e.time, from, t, len)) Fire(e, go);
			if (!Loops && (speed >= 0 ? t >= len : t <= 0))
			{
				if (Wrap == WrapMode.ClampForever) t = len;
				else { enabled = false; t = 0; }
			}
		}
		bool Passed(float et, float from, float to, float len)
		{
			if (!Loops || len <= 0 || to < from) return et != from && (et - from) * (et - to) <= 0 || from == 0 && et == 0 && to > 0;
			for (float k = (float)Math.Floor(from / len) * len; k <= to; k += len)
				if (k + et > from && k + et <= to || from == 0 && k == 0 && et == 0) return true;
			return false;
		}
		// Sent like Unity's animation events: to the scripts on the animated object, argument by parameter type.
		static void Fire(AnimationEvent e, GameObject go)
		{
			if (!go || !go.activeInHierarchy) return;
			bool found = false;
			foreach (var c in go.comps.ToArray())
			{
				if (!(c is MonoBehaviour m) || m.destroyed) continue;
				var mi = Engine.FindMethod(m.GetType(), e.functionName, true);
				if (mi == null) continue;
				found = true;
				var ps = mi.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					var pt = ps[0].ParameterType;
					arg = pt == typeof(string) ? e.stringParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(int) ? e.intParameter : pt == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
				}
				Engine.Call(m, e.functionName, arg, true);
			}
			if (!found) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + go.name + "' has no receiver!");
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] List<string> queue = new List<string>();

		internal static void TickAll()
		{
			foreach (Animation a in Engine.Find(typeof(Animation), false).ToList())
				if (a.isActiveAndEnabled) a.Tick();
		}
		void Tick()
		{
			bool was = isPlaying;
			foreach (var s in States.ToArray()) s.Advance(Time.deltaTime, gameObject);
			if (was && !isPlaying && queue.Count > 0) { var n = queue[0]; queue.RemoveAt(0); Play(n); }
		}

		List<AnimationState> States
		{
			get
			{
				if (clip != null && !states.Any(s => s.clip == clip)) states.Insert(0, new AnimationState { name = clip.name, clip = clip });
				return states;
			}
		}
		public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => States.ToList().GetEnumerator();
		public bool isPlaying => States.Any(s => s.enabled);
		public bool IsPlaying(string name) => this[name]?.enabled == true;
		internal override void EngineEnable(bool on) { if (on && playAutomatically && clip != null && !isPlaying) Play(); }

		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = c });
		}
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public bool Play() => clip != null && Play(clip.name);
		// Stops the others; a state already playing goes on without rewinding (as Unity's Play does).
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in States) if (o != s) { o.enabled = false; o.time = 0; }
			s.enabled = true;
			return true;
		}
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying) Play(animation); else queue.Add(animation);
			return this[animation];
		}
		public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } queue.Clear(); }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		/// <summary>
		/// Does nothing here; Unity's Sample poses the object from the enabled states.
		/// </summary>
		public void Sample() { }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string n) => name == n || name != null && name.EndsWith("." + n);
	}

	public class Animator : Behaviour
	{
		// What the controller does on a bool, as the host gives it: set true, it goes to that state (e.g. isHide ->
		// Exit). Enabled again, the animator starts over (no state, no parameters set), as Unity's does.
		[NonSerialized] public readonly Dictionary<string, string> boolStates = new Dictionary<string, string>();
		[NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
		[NonSerialized] string state;
		[NonSerialized] float at, spd = 1, norm;
		// normalizedTime runs with scaled time at the animator's speed; a state lasts 1 s.
		float Norm => norm + (Time.time - at) * spd;
		public float speed { get => spd; set { norm = Norm; at = Time.time; spd = value; } }
		/// <summary>
		/// layer is ignored here; in Unity it picks the layer, -1 meaning the first layer holding
		/// that state.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName; at = Time.time; norm = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state, normalizedTime = state == null ? 0 : Norm, length = 1 };
		public void SetBool(string name, bool value)
		{
			values[name] = value;
			if (value && boolStates.TryGetValue(name, out var to)) Play(to);
		}
		internal override void EngineEnable(bool on) { if (on) { values.Clear(); state = null; } }
		public void SetInteger(string name, int value) => values[name] = value;
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public float size, lifetime, startLifetime;
			public Color32 color;
		}

		public float duration = 5, startLifetime = 5, startSpeed = 5, startSize = 1;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public int maxParticles = 1000;
		public Color startColor = Color.white;
		[NonSerialized] float start = -1, pausedAt = -1, born;
		[NonSerialized] List<Particle> parts = new List<Particle>();

		internal override void EngineAwake() { if (playOnAwake) Play(); }
		public bool isPlaying => start >= 0 && pausedAt < 0 && (loop || Time.time - start < duration + startLifetime);
		/// <summary>
		/// All particles vanish together, startLifetime after the last Emit or SetParticles, and
		/// none moves; in Unity each moves and dies by its own lifetime.
		/// </summary>
		public int particleCount { get { if (Time.time - born > startLifetime) parts.Clear(); return parts.Count; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		/// <summary>
		/// Playing emits nothing here; only Emit and SetParticles add particles, whereas a playing
		/// Unity system emits at its emission rate.
		/// </summary>
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { if (p.pausedAt >= 0) { p.start += Time.time - p.pausedAt; p.pausedAt = -1; } else if (!p.isPlaying) p.start = Time.time; } }
		public void Pause() { foreach (var p in Systems(true)) if (p.start >= 0 && p.pausedAt < 0) p.pausedAt = Time.time; }
		public void Clear() { foreach (var p in Systems(true)) p.parts.Clear(); }
		public void Emit(int count)
		{
			_ = particleCount;
			for (int i = 0; i < count && parts.Count < maxParticles; i++)
				parts.Add(new Particle { position = transform.position, size = startSize, lifetime = startLifetime, startLifetime = startLifetime, color = startColor });
			born = Time.time;
		}
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, particleCount);
			parts.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size) { parts.Clear(); parts.AddRange(particles.Take(size)); born = Time.time; }
	}
}
