// Stands in for the Unity engine: audio. Nothing is heard; a source plays for its clip's length (real time)
// unless it loops.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100, channels = 1;
		public int samples => (int)(length * frequency);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, panStereo, spatialBlend, minDistance = 1, maxDistance = 500;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public int priority = 128;
		[NonSerialized] float start = -1, pausedAt = -1;
		float Now => Time.unscaledTime;
		float Len => clip == null ? 0 : clip.length / Math.Max(0.01f, Math.Abs(pitch));
		public bool isPlaying => start >= 0 && pausedAt < 0 && isActiveAndEnabled && Now >= start && (loop || Now - start < Len);
		public float time
		{
			get => start < 0 ? 0 : Len <= 0 ? 0 : ((pausedAt >= 0 ? pausedAt : Now) - start) % Len;
			set { if (start >= 0) start = Now - value; }
		}
		internal override void EngineEnable(bool on) { if (on && playOnAwake && clip != null && start < 0) Play(); }
		public void Play() { start = Now; pausedAt = -1; }
		public void Play(ulong delay) => PlayDelayed(delay / 44100f);
		public void PlayDelayed(float delay) { start = Now + delay; pausedAt = -1; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { start = -1; pausedAt = -1; }
		public void Pause() { if (start >= 0 && pausedAt < 0) pausedAt = Now; }
		public void UnPause() { if (pausedAt >= 0) { start += Now - pausedAt; pausedAt = -1; } }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
