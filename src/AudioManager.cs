using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound: effects, music (BGM), ambience and voice, each at its own volume.
/// The sources live on one object that is made on first use and kept across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager s_instance;

	private static float s_sfxVolume = 0.7f;
	private static float s_bgmVolume = 0.7f;
	private static float s_voiceVolume = 0.7f;
	private static float s_ambVolume = 0.7f;

	private AudioSource m_bgm;
	private AudioSource m_amb;
	private AudioSource m_voice;
	private List<AudioSource> m_sfx = new List<AudioSource>();

	// The music the nodes asked for and where it goes on from when an override ends.
	private AudioClip m_music;
	private float m_musicTime;
	// The clip playing instead of the music, or null.
	private AudioClip m_override;
	// The music is silent until this time, while an effect that asked for it plays.
	private float m_bgmMutedUntil;

	public static float SFXVolume
	{
		get { return s_sfxVolume; }
		set { s_sfxVolume = value; ApplyVolumes(); }
	}

	public static float BGMVolume
	{
		get { return s_bgmVolume; }
		set { s_bgmVolume = value; ApplyVolumes(); }
	}

	public static float VoiceVolume
	{
		get { return s_voiceVolume; }
		set { s_voiceVolume = value; ApplyVolumes(); }
	}

	public static float AmbVolume
	{
		set { s_ambVolume = value; ApplyVolumes(); }
	}

	private static AudioManager Instance
	{
		get
		{
			if (!s_instance)
			{
				GameObject obj = new GameObject("AudioManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<AudioManager>();
				s_instance.m_bgm = obj.AddComponent<AudioSource>();
				s_instance.m_bgm.loop = true;
				s_instance.m_amb = obj.AddComponent<AudioSource>();
				s_instance.m_amb.loop = true;
				s_instance.m_voice = obj.AddComponent<AudioSource>();
				ApplyVolumes();
			}
			return s_instance;
		}
	}

	public static void PlaySFX(AudioClip clip)
	{
		PlaySFX(clip, false);
	}

	/// <summary>
	/// Plays one of the clips, chosen at random.
	/// </summary>
	public static void PlaySFX(AudioClip[] clips)
	{
		if (clips != null && clips.Length > 0)
			PlaySFX(Randomx.Element(clips));
	}

	/// <summary>
	/// Plays an effect alongside any others; with muteBGM (a fanfare) the music is silent for the
	/// clip's length and then comes back where it has got to.
	/// </summary>
	public static void PlaySFX(AudioClip clip, bool muteBGM)
	{
		if (clip == null)
			return;

		AudioManager manager = Instance;
		AudioSource source = null;
		foreach (AudioSource s in manager.m_sfx)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = manager.gameObject.AddComponent<AudioSource>();
			manager.m_sfx.Add(source);
		}
		source.clip = clip;
		source.volume = s_sfxVolume;
		source.Play();

		if (muteBGM)
		{
			manager.m_bgmMutedUntil = Mathf.Max(manager.m_bgmMutedUntil, Time.time + clip.length);
			ApplyVolumes();
		}
	}

	/// <summary>
	/// Plays the music in a loop. The music already playing goes on undisturbed; any other starts
	/// from the beginning. During an override the clip only becomes the music that the end of the
	/// override brings back.
	/// </summary>
	public static void PlayBGM(AudioClip clip)
	{
		AudioManager manager = Instance;
		if (manager.m_override != null)
		{
			if (clip != manager.m_music)
			{
				manager.m_music = clip;
				manager.m_musicTime = 0f;
			}
			return;
		}

		if (manager.m_bgm.clip == clip && manager.m_bgm.isPlaying)
			return;

		manager.m_music = clip;
		manager.PlayMusic(clip, 0f);
	}

	/// <summary>
	/// Stops the music, and any override with it.
	/// </summary>
	public static void StopBGM()
	{
		if (!s_instance)
			return;
		s_instance.m_override = null;
		s_instance.m_music = null;
		s_instance.m_bgm.Stop();
	}

	/// <summary>
	/// Plays the clip in a loop instead of the music (the same override again goes on
	/// undisturbed); null ends the override and the music comes back where it was.
	/// </summary>
	public static void OverrideBGM(AudioClip clip)
	{
		AudioManager manager = Instance;
		if (clip == manager.m_override)
			return;

		if (clip == null)
		{
			manager.m_override = null;
			manager.PlayMusic(manager.m_music, manager.m_musicTime);
			return;
		}

		if (manager.m_override == null)
		{
			manager.m_music = manager.m_bgm.isPlaying ? manager.m_bgm.clip : null;
			manager.m_musicTime = manager.m_bgm.time;
		}
		manager.m_override = clip;
		manager.PlayMusic(clip, 0f);
	}

	/// <summary>
	/// Called before a scene load. The music's source is kept across the load and loops, so the
	/// music goes on by itself and the next node's PlayBGM of the same music finds it playing:
	/// there is no time to save.
	/// </summary>
	public static void SaveBGMTime()
	{
	}

	/// <summary>
	/// Plays the ambience in a loop; the same ambience goes on undisturbed and null stops it.
	/// </summary>
	public static void PlayAmb(AudioClip clip)
	{
		AudioSource amb = Instance.m_amb;
		if (amb.clip == clip && amb.isPlaying)
			return;
		amb.Stop();
		amb.clip = clip;
		if (clip != null)
			amb.Play();
	}

	public static void StopAmb()
	{
		if (s_instance)
			s_instance.m_amb.Stop();
	}

	/// <summary>
	/// Plays a spoken line, cutting off the one before.
	/// </summary>
	public static void PlayVoice(AudioClip clip)
	{
		AudioSource voice = Instance.m_voice;
		voice.Stop();
		voice.clip = clip;
		voice.Play();
	}

	public static void StopVoice()
	{
		if (s_instance)
			s_instance.m_voice.Stop();
	}

	private void PlayMusic(AudioClip clip, float time)
	{
		m_bgm.Stop();
		m_bgm.clip = clip;
		if (clip == null)
			return;
		m_bgm.time = time;
		m_bgm.Play();
	}

	private static void ApplyVolumes()
	{
		if (!s_instance)
			return;
		s_instance.m_bgm.volume = Time.time < s_instance.m_bgmMutedUntil ? 0f : s_bgmVolume;
		s_instance.m_amb.volume = s_ambVolume;
		s_instance.m_voice.volume = s_voiceVolume;
		foreach (AudioSource source in s_instance.m_sfx)
			source.volume = s_sfxVolume;
	}

	private void Update()
	{
		if (m_bgmMutedUntil > 0f && Time.time >= m_bgmMutedUntil)
		{
			m_bgmMutedUntil = 0f;
			ApplyVolumes();
		}
	}
}
