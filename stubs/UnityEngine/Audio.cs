// Stands in for the Unity engine: audio. Nothing is heard; a source plays for its clip's length (real time)
// unless it loops.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		[NonSerialized] float start = -1;
		float Now => Time.unscaledTime;
		public bool isPlaying => start >= 0 && isActiveAndEnabled && Now >= start && (loop || Now - start < (clip == null ? 0 : clip.length / Math.Max(0.01f, Math.Abs(pitch))));
		internal override void EngineEnable(bool on) { if (on && playOnAwake && clip != null && start < 0) Play(); }
		public void Play() => start = Now;
		public void PlayDelayed(float delay) => start = Now + delay;
		public void Stop() => start = -1;
	}
}
