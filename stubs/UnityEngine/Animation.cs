// Stands in for the Unity engine: legacy Animation (states timed over frames, clip events fired, queued clips),
// Animator (state name and parameters kept, normalizedTime advancing), ParticleSystem (state and particles kept).
// Nothing is posed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f, frameRate = 30;
		public WrapMode wrapMode;
		public bool legacy = true;
		internal readonly List<AnimationEvent> evts = new List<AnimationEvent>();
		public AnimationEvent[] events { get => evts.ToArray(); set { evts.Clear(); evts.AddRange(value); } }
		public void AddEvent(AnimationEvent e) => evts.Add(e);
		public void SampleAnimation(GameObject go, float time) { }
	}

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1, weight = 1;
		public int layer;
		public WrapMode wrapMode;
		[NonSerialized] public bool enabled;
		[NonSerialized] float t;
		public float time { get => t; set => t = value; }
		public float length => clip != null ? clip.length : 0;
		public float normalizedTime { get => length > 0 ? t / length : 0; set => t = value * length; }
		WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
		internal bool Loops => Wrap == WrapMode.Loop || Wrap == WrapMode.PingPong;

		// Moves time on by dt; fires clip events passed on the way; ends a clip that doesn't loop.
		internal void Advance(float dt, GameObject go)
		{
			if (!enabled || clip == null) return;
			float from = t;
			t += dt * speed;
			float len = length;
			foreach (var e in clip.evts.ToArray())
				if (Passed(e.time, from, t, len)) Fire(e, go);
			if (!Loops && len >= 0 && t >= len)
			{
				if (Wrap == WrapMode.ClampForever) t = len;
				else { enabled = false; t = 0; }
			}
		}
		bool Passed(float et, float from, float to, float len)
		{
			if (!Loops || len <= 0) return et > from && et <= to || from == 0 && et == 0 && to > 0;
			for (float k = (float)Math.Floor(from / len) * len; k <= to; k += len)
				if (k + et > from && k + et <= to || from == 0 && k == 0 && et == 0) return true;
			return false;
		}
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
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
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
		public int GetClipCount() => States.Count;
		public bool isPlaying => States.Any(s => s.enabled);
		public bool IsPlaying(string name) => this[name]?.enabled == true;
		internal override void EngineEnable(bool on) { if (on && playAutomatically && clip != null && !isPlaying) Play(); }

		public void AddClip(AnimationClip c, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { name = newName, clip = c });
		}
		public void RemoveClip(string name) => states.RemoveAll(s => s.name == name);
		public void RemoveClip(AnimationClip c) => states.RemoveAll(s => s.clip == c);
		public AnimationClip GetClip(string name) => this[name]?.clip;

		public bool Play() => Play(PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f) { var s = this[animation]; if (s != null) s.enabled = true; }
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode); else this.queue.Add(animation);
			return this[animation];
		}
		public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } queue.Clear(); }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (var s in States) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }
		internal void SampleClip(AnimationClip c, float time) { }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public int nameHash => Animator.StringToHash(name ?? "");
		public int shortNameHash => nameHash;
		public bool IsName(string n) => name == n || name != null && name.EndsWith("." + n);
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		[NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
		[NonSerialized] string state;
		[NonSerialized] float at, spd = 1, norm;
		// normalizedTime runs with scaled time at the animator's speed; a state lasts 1 s.
		float Norm => norm + (Time.time - at) * spd;
		public float speed { get => spd; set { norm = Norm; at = Time.time; spd = value; } }
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName; at = Time.time; norm = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state, normalizedTime = state == null ? 0 : Norm, length = 1 };
		T Get<T>(string n) => values.TryGetValue(n, out var v) && v is T t ? t : default;
		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => Get<bool>(name);
		public void SetInteger(string name, int value) => values[name] = value;
		public int GetInteger(string name) => Get<int>(name);
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => Get<float>(name);
		public void SetTrigger(string name) => values[name] = true;
		public void ResetTrigger(string name) => values.Remove(name);
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float size, lifetime, startLifetime, rotation;
			public Color32 color;
		}

		public float duration = 5, startDelay, startLifetime = 5, startSpeed = 5, startSize = 1, startRotation, gravityModifier, playbackSpeed = 1, emissionRate = 10;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public int maxParticles = 1000;
		public Color startColor = Color.white;
		[NonSerialized] float start = -1, pausedAt = -1;
		[NonSerialized] List<Particle> parts = new List<Particle>();
		[NonSerialized] float born;

		internal override void EngineAwake() { if (playOnAwake) Play(); }
		float Now => pausedAt >= 0 ? pausedAt : Time.time;
		public float time => start < 0 ? 0 : Math.Min(Now - start, loop ? float.MaxValue : duration) % Math.Max(duration, 1e-3f);
		public bool isPlaying => start >= 0 && pausedAt < 0 && (loop || Now - start < duration + startLifetime);
		public bool isPaused => pausedAt >= 0;
		public bool isStopped => start < 0 && particleCount == 0;
		public int particleCount { get { if (Time.time - born > startLifetime) parts.Clear(); return parts.Count; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { if (p.pausedAt >= 0) { p.start += Time.time - p.pausedAt; p.pausedAt = -1; } else if (!p.isPlaying) p.start = Time.time; } }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { p.start = -1; p.pausedAt = -1; } }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) if (p.start >= 0 && p.pausedAt < 0) p.pausedAt = Time.time; }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) p.parts.Clear(); }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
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
