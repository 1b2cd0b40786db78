using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music and sound effects by name; clips are loaded from Resources/Sounds. Music has one
/// source of its own; effects play on pooled SoundInstanceManager objects that come back through
/// StoreAudioObject. The volumes are the music and effect settings (0 mutes). It is made on first
/// use and kept across scenes.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private const string SOUND_PATH = "Sounds/";
	private const float DEFAULT_FADE_TIME = 1f;
	private const float FADE_STEP = 0.05f;

	private static SoundManager instance;
	public static SoundManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType<SoundManager>();
				if (instance == null) {
					instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				}
			}
			return instance;
		}
	}

	private AudioSource bgmSource;
	private float bgmVolume = 1f;
	private float sfxVolume = 1f;
	private float fadeSpeed;
	private readonly Stack<GameObject> pool = new Stack<GameObject>();
	private readonly List<GameObject> playing = new List<GameObject>();
	private readonly Dictionary<string, SoundInstanceManager> loops = new Dictionary<string, SoundInstanceManager>();

	private void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		Bgm();
	}

	private AudioSource Bgm()
	{
		if (bgmSource == null) {
			bgmSource = gameObject.AddComponent<AudioSource>();
			bgmSource.playOnAwake = false;
			bgmSource.loop = true;
			bgmSource.volume = bgmVolume;
		}
		return bgmSource;
	}

	public float BGMVolume
	{
		get { return bgmVolume; }
		set {
			bgmVolume = value;
			fadeSpeed = 0;
			Bgm().volume = value;
		}
	}

	public float SFXVolume
	{
		get { return sfxVolume; }
		set {
			sfxVolume = value;
			foreach (GameObject sound in playing) {
				if (sound != null) {
					sound.audio.volume = value;
				}
			}
		}
	}

	private void Update()
	{
		// A fade-in raises the music to its setting over the fade time.
		if (fadeSpeed > 0) {
			AudioSource source = Bgm();
			source.volume = Mathf.Min(bgmVolume, source.volume + fadeSpeed * Time.deltaTime);
			if (source.volume >= bgmVolume) {
				fadeSpeed = 0;
			}
		}
	}

	/// <summary>
	/// Plays the music on a loop; the same music already playing goes on. With fadeIn it rises from
	/// silence over crossFadeTime seconds (one second when not given).
	/// </summary>
	public void PlayBGM(string bgmName, bool fadeIn = false, float crossFadeTime = -1f)
	{
		AudioSource source = Bgm();
		if (source.isPlaying && source.clip != null && source.clip.name == bgmName) {
			return;
		}
		Debug.Log("SoundManager: BGM " + bgmName + (bgmVolume > 0 ? "" : " (muted)"));
		source.clip = Resources.Load<AudioClip>(SOUND_PATH + bgmName);
		source.loop = true;
		if (fadeIn) {
			source.volume = 0;
			fadeSpeed = bgmVolume / (crossFadeTime > 0 ? crossFadeTime : DEFAULT_FADE_TIME);
		} else {
			source.volume = bgmVolume;
			fadeSpeed = 0;
		}
		source.Play();
	}

	public void StopBGM()
	{
		Bgm().Stop();
		fadeSpeed = 0;
	}

	/// <summary>
	/// One step of bringing the music back up to its setting; called each frame while resuming.
	/// </summary>
	public void FadeInBGM()
	{
		AudioSource source = Bgm();
		source.volume = Mathf.Min(bgmVolume, source.volume + FADE_STEP);
	}

	/// <summary>
	/// One step of taking the music down to silence; called each frame while paused.
	/// </summary>
	public void FadeOutBGM()
	{
		AudioSource source = Bgm();
		fadeSpeed = 0;
		source.volume = Mathf.Max(0, source.volume - FADE_STEP);
	}

	public void PlaySFX(string sfxName, float delay = 0f, float pitch = 1f)
	{
		Play(sfxName, false, delay, pitch);
	}

	/// <summary>
	/// Starts a looping effect; one loop per name plays at a time.
	/// </summary>
	public void PlayLoopSFX(string sfxName, float delay = 0f, float pitch = 1f)
	{
		if (loops.ContainsKey(sfxName) && loops[sfxName] != null) {
			return;
		}
		loops[sfxName] = Play(sfxName, true, delay, pitch);
	}

	public void StopLoopSFX(string sfxName)
	{
		SoundInstanceManager sound;
		if (loops.TryGetValue(sfxName, out sound)) {
			loops.Remove(sfxName);
			if (sound != null) {
				playing.Remove(sound.gameObject);
				sound.Stop();
			}
		}
	}

	/// <summary>
	/// Stops every one-shot effect of that name; each goes back to the pool on its own timer.
	/// </summary>
	public void StopSFX(string sfxName)
	{
		foreach (GameObject sound in playing) {
			if (sound != null && sound.name == sfxName && !sound.audio.loop) {
				sound.audio.Stop();
			}
		}
	}

	/// <summary>
	/// Takes back an effect object for reuse.
	/// </summary>
	public void StoreAudioObject(GameObject audioObject)
	{
		playing.Remove(audioObject);
		audioObject.audio.Stop();
		audioObject.audio.clip = null;
		audioObject.SetActive(false);
		pool.Push(audioObject);
	}

	private SoundInstanceManager Play(string sfxName, bool loop, float delay, float pitch)
	{
		Debug.Log("SoundManager: SFX " + sfxName + (loop ? " (loop)" : "") + (sfxVolume > 0 ? "" : " (muted)"));
		GameObject sound = null;
		while (pool.Count > 0 && sound == null) {
			sound = pool.Pop();
		}
		if (sound == null) {
			sound = new GameObject();
			sound.AddComponent<SoundInstanceManager>();
			sound.transform.parent = transform;
		}
		sound.name = sfxName;
		sound.SetActive(true);
		sound.audio.volume = sfxVolume;
		playing.Add(sound);
		SoundInstanceManager manager = sound.GetComponent<SoundInstanceManager>();
		manager.Play(Resources.Load<AudioClip>(SOUND_PATH + sfxName), loop, delay, pitch);
		return manager;
	}
}
