/*
 * Drives the audio manager through scenes and direct calls, and checks what plays and at what
 * volume. The audio areas covered are node music and ambience across scene loads, the endgame
 * override, the Ambient stop messages, volumes saved to and read from prefs.ini, sound effects,
 * fanfares and voice lines. The scene tests follow one pattern. They register scenes with Player
 * and load a first scene holding a scene loader that persists across loads, plus a node. Then they
 * advance simulated time with Player.Run and find each clip's source through Playing to check its
 * playback time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
	/// <summary>
	/// Each clip is longer than any run in these tests, so a clip's time reads as the seconds since
	/// it last started.
	/// </summary>
	readonly AudioClip m_theme = new AudioClip("theme", 60f), m_other = new AudioClip("other", 60f);
	readonly AudioClip m_wind = new AudioClip("wind", 20f), m_doom = new AudioClip("doom", 30f);

	[Fact]
	public void NodeMusicGoesOnAcrossASceneChangeAndNewMusicStartsAtItsBeginning()
	{
		// Scene B asks for the same music and no ambience, and scene C asks for other music with
		// the wind, so each load tests a different case.
		Player.RegisterScene("B", () => MakeNode(m_theme, null));
		Player.RegisterScene("C", () => MakeNode(m_other, m_wind));
		Player.Load(() =>
		{
			MakeLoader();
			MakeNode(m_theme, m_wind);
		});
		Player.Run(3f);
		Assert.InRange(Playing(m_theme).time, 2.9f, 3f);
		Assert.NotNull(Playing(m_wind));

		SceneLoader.LoadSceneThroughBlack("B");
		Player.Run(1f);
		Assert.Equal("B", Node.CurrentNode.NodeName);
		// The theme is still running at about 3 + 1 seconds rather than restarting, because B
		// names the same clip; the wind stops because B names none.
		Assert.InRange(Playing(m_theme).time, 3.9f, 4.1f);
		Assert.Null(Playing(m_wind));

		SceneLoader.LoadSceneThroughBlack("C");
		Player.Run(1f);
		Assert.Null(Playing(m_theme));
		// The new music starts from zero, and after a one-second run it reads about 0.5, so part
		// of that second goes to the load through black before it starts.
		Assert.InRange(Playing(m_other).time, 0.4f, 0.6f);
		Assert.NotNull(Playing(m_wind));
	}

	[Fact]
	public void EndgameOverrideReplacesTheMusicAndAnExcludedNodeRestoresItWhereItWas()
	{
		DeclareState();
		Player.RegisterScene("finale", () => MakeNode(m_theme, null));
		Player.RegisterScene("ark", () => MakeNode(m_theme, null));
		Player.Load(() =>
		{
			// DontDestroyOnLoad keeps the endgame object alive across the later loads; only the
			// finale scene is excluded from its override.
			Endgame endgame = new GameObject("Endgame", typeof(Endgame), typeof(DontDestroyOnLoad)).GetComponent<Endgame>();
			endgame.m_endgameBGM = m_doom;
			endgame.m_excludedLevels = new[] { "finale" };
			MakeLoader();
			MakeNode(m_theme, null);
		});
		Player.Run(2f);
		// One step after arkDestructing turns true is enough for the theme to stop and the doom
		// clip to start at zero.
		StateManager.Set("arkDestructing", true);
		Player.Step();
		Assert.Null(Playing(m_theme));
		Assert.InRange(Playing(m_doom).time, 0f, 0.05f);

		// the override stays through another node that asks for the music
		SceneLoader.LoadSceneThroughBlack("ark");
		Player.Run(1f);
		Assert.Null(Playing(m_theme));
		Assert.NotNull(Playing(m_doom));

		SceneLoader.LoadSceneThroughBlack("finale");
		Player.Run(1f);
		Assert.Null(Playing(m_doom));
		// In the excluded scene the override ends, and the theme comes back at about 2.6 seconds:
		// where it stopped after two seconds, plus part of the one-second run.
		Assert.InRange(Playing(m_theme).time, 2.5f, 2.7f);
	}

	[Fact]
	public void AmbientStopsTheMusicAndTheAmbienceAndTheNextNodeStartsThemAfresh()
	{
		Player.RegisterScene("B", () => MakeNode(m_theme, m_wind));
		Ambient ambient = null;
		Player.Load(() =>
		{
			MakeLoader();
			MakeNode(m_theme, m_wind);
			ambient = new GameObject("Ambient").AddComponent<Ambient>();
		});
		Player.Run(2f);
		// SendMessage calls each stop method by name; the asserts show each one stops only its own
		// channel.
		ambient.SendMessage("StopAmb");
		Assert.Null(Playing(m_wind));
		Assert.NotNull(Playing(m_theme));
		ambient.SendMessage("StopBGM");
		Assert.Null(Playing(m_theme));

		SceneLoader.LoadSceneThroughBlack("B");
		Player.Run(1f);
		// Unlike a plain scene change, the same theme now starts again at about 0.5 seconds,
		// because it was stopped rather than left running.
		Assert.InRange(Playing(m_theme).time, 0.4f, 0.6f);
		Assert.NotNull(Playing(m_wind));
	}

	[Fact]
	public void VolumesReachThePlayingSourcesAndGoToPrefsIniAndBack()
	{
		AudioClip line = new AudioClip("line", 10f), bang = new AudioClip("bang", 10f);
		AudioManager.PlayBGM(m_theme);
		AudioManager.PlayAmb(m_wind);
		AudioManager.PlayVoice(line);
		AudioManager.PlaySFX(bang);
		AudioManager.BGMVolume = 0.25f;
		AudioManager.VoiceVolume = 0.5f;
		AudioManager.SFXVolume = AudioManager.AmbVolume = 0.125f;
		// Each volume lands on its own channel: BGM 0.25 on the theme, ambience 0.125 on the wind,
		// voice 0.5 on the line and SFX 0.125 on the bang.
		Assert.Equal(new[] { 0.25f, 0.125f, 0.5f, 0.125f }, new[] { Playing(m_theme), Playing(m_wind), Playing(line), Playing(bang) }.Select(s => s.volume));

		GameSettings.SaveSettings();
		Assert.Equal(Path.Combine(DataPath, "prefs.ini"), GameSettings.SettingsFilePath);
		// Only three volumes are written, in the order sfx, bgm, voice; the ambience volume is not
		// saved.
		Assert.Equal(new[] { "sfxVolume=0.125", "bgmVolume=0.25", "voiceVolume=0.5" }, File.ReadAllLines(GameSettings.SettingsFilePath));

		AudioManager.SFXVolume = AudioManager.BGMVolume = AudioManager.VoiceVolume = 1f;
		GameSettings.LoadSettings();
		Assert.Equal(new[] { 0.125f, 0.25f, 0.5f }, new[] { AudioManager.SFXVolume, AudioManager.BGMVolume, AudioManager.VoiceVolume });
		// Loading pushes the restored volumes onto sources that are already playing, not only onto
		// later ones.
		Assert.Equal(new[] { 0.25f, 0.5f, 0.125f }, new[] { Playing(m_theme), Playing(line), Playing(bang) }.Select(s => s.volume));
	}

	[Fact]
	public void PrefsIniMissingGivesDefaultsAndBadLinesAreSkipped()
	{
		AudioManager.SFXVolume = AudioManager.BGMVolume = AudioManager.VoiceVolume = 0.1f;
		GameSettings.LoadSettings();
		// With no prefs.ini, each of the three volumes falls back to 0.7, whatever it held before.
		Assert.Equal(new[] { 0.7f, 0.7f, 0.7f }, new[] { AudioManager.SFXVolume, AudioManager.BGMVolume, AudioManager.VoiceVolume });

		File.WriteAllLines(GameSettings.SettingsFilePath, new[] { "bgmVolume=0.25", "rubbish", "sfxVolume=0.5=1", "voiceVolume=loud", "other=3", "sfxVolume=0.75" });
		GameSettings.LoadSettings();
		// The later sfxVolume line wins over the earlier bad one, giving 0.75. Voice stays at the
		// 0.7 default because "loud" is no number. Exactly two lines are logged as invalid.
		Assert.Equal(new[] { 0.75f, 0.25f, 0.7f }, new[] { AudioManager.SFXVolume, AudioManager.BGMVolume, AudioManager.VoiceVolume });
		Assert.Equal(2, Player.Log.Count(l => l.Contains("Invalid line in prefs.ini")));
	}

	[Fact]
	public void EffectsPlayTogetherAndAFanfareSilencesTheMusicForItsLength()
	{
		AudioClip a = new AudioClip("a", 1f), b = new AudioClip("b", 1f), fanfare = new AudioClip("fanfare", 2f);
		AudioManager.PlayBGM(m_theme);
		AudioManager.PlaySFX(a);
		AudioManager.PlaySFX(new[] { b });
		// A null clip and an empty array are accepted without starting anything or stopping the
		// effects already playing.
		AudioManager.PlaySFX((AudioClip)null);
		AudioManager.PlaySFX(new AudioClip[0]);
		Assert.NotNull(Playing(a));
		Assert.NotNull(Playing(b));
		Player.Run(1.1f);
		Assert.Null(Playing(a));
		int sources = Sources().Length;
		AudioManager.PlaySFX(a);
		// Once the one-second clip has ended, playing it again reuses an existing source, so the
		// number of sources stays the same.
		Assert.Equal(sources, Sources().Length);

		// The true flag makes the clip a fanfare: the music drops to volume 0 for the clip's 2
		// seconds, then returns to its 0.7 default.
		AudioManager.PlaySFX(fanfare, true);
		Assert.Equal(0f, Playing(m_theme).volume);
		Player.Run(2.1f);
		Assert.Equal(0.7f, Playing(m_theme).volume);
		// The muted music keeps running, so its time is about 1.1 + 2.1 = 3.2 seconds.
		Assert.InRange(Playing(m_theme).time, 3.1f, 3.3f);

		// a spoken line cuts off the one before
		AudioClip one = new AudioClip("one", 5f), two = new AudioClip("two", 5f);
		AudioManager.PlayVoice(one);
		AudioManager.PlayVoice(two);
		Assert.Null(Playing(one));
		AudioManager.StopVoice();
		Assert.Null(Playing(two));
	}

	[Fact]
	public void OverrideEndedByNullBringsBackMusicAskedForDuringIt()
	{
		AudioManager.PlayBGM(m_theme);
		Player.Run(1f);
		AudioManager.OverrideBGM(m_doom);
		Player.Run(1f);
		// Asking again for the clip already overriding leaves it running, so its time stays near
		// one second instead of going back to zero.
		AudioManager.OverrideBGM(m_doom);
		Assert.InRange(Playing(m_doom).time, 0.9f, 1.1f);
		AudioManager.PlayBGM(m_other);
		// Music asked for during an override is held back and starts from zero only when
		// OverrideBGM(null) ends the override.
		Assert.Null(Playing(m_other));
		AudioManager.OverrideBGM(null);
		Assert.InRange(Playing(m_other).time, 0f, 0.01f);
		Assert.Null(Playing(m_doom));

		AudioManager.OverrideBGM(m_doom);
		// StopBGM during an override also drops the music to come back, so ending the override
		// starts nothing.
		AudioManager.StopBGM();
		Assert.DoesNotContain(Sources(), s => s.isPlaying);
		AudioManager.OverrideBGM(null);
		Assert.DoesNotContain(Sources(), s => s.isPlaying);
	}

	/// <summary>
	/// Builds a non-interactive title node asking for the given music and ambience; null asks for
	/// none of that channel.
	/// </summary>
	static Node MakeNode(AudioClip music, AudioClip ambience)
	{
		Node node = TitleNode(false);
		node.m_BGM = music;
		node.m_ambient = ambience;
		return node;
	}

	/// <summary>The scene loader with its fader and lockout, kept across loads.</summary>
	static void MakeLoader()
	{
		// The loader object goes on the non-interactive layer.
		new GameObject("SceneLoader", typeof(SceneLoader), typeof(FullscreenFader), typeof(SkippableLockout), typeof(DontDestroyOnLoad)).layer = Layer.NON_INTERACTIVE;
	}
}
