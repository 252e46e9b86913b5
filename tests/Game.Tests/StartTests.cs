using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start (example/FirstScene) and its menus, driven as a player: GUI clicks, typing, keys, taps.</summary>
public class StartTests : GameTest
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TitleBootsToNewProfileOrToTheMainMenuOfTheLastProfile(bool hasProfile)
	{
		if (hasProfile)
		{
			ProfileManager.CreateProfile("Ann");
			// last.txt names the profile the title resumes, which sends it straight to the main
			// menu.
			File.WriteAllText(ProfileManager.ProfilesPath + "last.txt", "Ann");
		}
		Start();
		Assert.True(Node.CurrentNode.m_titleInitOnly);
		Assert.True(StateManager.Loaded);
		Assert.Equal(0.7f, AudioManager.BGMVolume);
		// The lookup matches the name exactly, leading space included.
		Assert.NotNull(GameObject.Find(" SystemGUI"));
		Assert.Null(GameObject.Find("In-Game GUI(Clone)"));
		Assert.False(GameGUIManager.Visible);
		if (hasProfile)
			Assert.Equal(new[] { "Welcome,", "Ann", "[Not you?]", "[Play]", "[Options]", "[Credits]", "[Unlock Full Game]" }, Player.Screen);
		else
			Assert.Equal("What is your Name?", Player.Screen[0]);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void MainMenuWelcomesTheProfileAndLeadsToProfilesOptionsCreditsAndThePayWall()
	{
		Start();
		NewProfile("Ann");
		Assert.Equal(new[] { "Welcome,", "Ann" }, Player.Screen.Take(2));
		Click("Not you?");
		Assert.Contains("Choose a Profile", Player.Screen);
		Click("Cancel");
		Click("Options");
		Assert.Contains("Music Volume", Player.Screen);
		Click("Ok");
		Click("Unlock Full Game");
		Assert.Contains("[" + FullVersionUpgrade.kNotYet + "]", Player.Screen);
		Assert.Equal(FullVersionUpgrade.PayWallSceneName, Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ProfilesAreMadeWithTypedNamesChosenAndDeletedAfterConfirm()
	{
		Start();
		// Enter with nothing typed is refused and makes no profile.
		Player.Enter();
		Player.Run(0.2f);
		Assert.Contains("Please choose a different name.", Player.Screen);
		Assert.Empty(ProfileManager.Profiles);
		NewProfile("Ann");
		Click("Not you?");
		Click("New Profile");
		// Opening New Profile again clears the earlier warning.
		Assert.DoesNotContain("Please choose a different name.", Player.Screen);
		NewProfile("Ann");
		Assert.Contains("Please choose a different name.", Player.Screen);
		NewProfile("Bob");
		Assert.Equal("Bob", File.ReadAllText(ProfileManager.ProfilesPath + "last.txt"));
		foreach (string file in new[] { "id.txt", "vars.txt", "journal.txt" })
			Assert.True(File.Exists(Path.Combine(ProfileManager.ProfilesPath, FolderOf("Bob"), file)));
		foreach (string name in new[] { "Cy", "Di", "Ed" })
		{
			Click("Not you?");
			Click("New Profile");
			NewProfile(name);
		}
		Directory.CreateDirectory(ProfileManager.ProfilesPath + "9");
		File.WriteAllText(ProfileManager.ProfilesPath + "9/id.txt", "Fay");
		// A folder added by hand with an id.txt counts as a profile once the list is refreshed.
		// That makes six: Ann, Bob, Cy, Di, Ed, Fay.
		ProfileManager.RefreshProfiles();
		Click("Not you?");
		// With six profiles there is no New Profile button. Click("") below uses one of the five
		// unlabeled buttons.
		Assert.Equal(5, Player.Screen.Count(t => t == "[]"));
		Assert.DoesNotContain("[New Profile]", Player.Screen);

		Click("Ann");
		Assert.Equal(new[] { "Welcome,", "Ann" }, Player.Screen.Take(2));
		Assert.Equal("Ann", File.ReadAllText(ProfileManager.ProfilesPath + "last.txt"));
		Click("Not you?");
		Click("");
		Assert.Contains("Are you sure you want to delete this profile?", Player.Screen);
		// The confirm screen shows the name to be deleted second.
		string doomed = Player.Screen[1];
		Click("No, don't delete");
		Assert.Equal(6, ProfileManager.Profiles.Length);
		Click("");
		Click("Yes, delete");
		Assert.Equal(5, ProfileManager.Profiles.Length);
		Assert.DoesNotContain(ProfileManager.Profiles, p => p.Name == doomed);
		// Deleting a profile also removes its folder, leaving five.
		Assert.Equal(5, Directory.GetDirectories(ProfileManager.ProfilesPath).Length);
	}

	[Fact]
	public void SettingsSlidersSetTheVolumesAndOkWritesPrefs()
	{
		Start();
		NewProfile("Ann");
		Click("Options");
		Player.Slide(0, 0.25f);
		Player.Slide(1, 0.5f);
		Player.Slide(2, 0.75f);
		Player.Run(0.1f);
		Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { AudioManager.BGMVolume, AudioManager.VoiceVolume, AudioManager.SFXVolume });
		Click("Ok");
		// The file's line order differs from the slider order. Slider 0 is music, 1 is voice and 2
		// is effects.
		Assert.Equal(new[] { "sfxVolume=0.75", "bgmVolume=0.25", "voiceVolume=0.5" }, File.ReadAllLines(GameSettings.SettingsFilePath));
		Assert.Contains("[Play]", Player.Screen);
	}

	[Fact]
	public void InGameMenuDimsTheScreenResumesOffersOptionsAndExitsToTitle()
	{
		Start();
		NewProfile("Ann");
		Click("Play");
		Tap(50, 718);
		Assert.Equal(new[] { "[Resume Game]", "[Options]", "[Exit to Title]" }, Player.Screen);
		// Opening the in-game menu dims the screen to 0.4 alpha, and Resume clears it.
		Assert.Equal(0.4f, Fader().color.a, 3);
		Click("Resume Game");
		Assert.Empty(Player.Screen);
		Assert.Equal(0f, Fader().color.a, 3);
		// Escape also opens the in-game menu.
		Player.Key(KeyCode.Escape);
		Player.Run(1f);
		Click("Options");
		Click("Ok");
		Assert.Contains("[Resume Game]", Player.Screen);
		Click("Exit to Title");
		Assert.Equal(FirstScene.TitleScene, Application.loadedLevelName);
		Assert.Equal(new[] { "Welcome,", "Ann" }, Player.Screen.Take(2));
		Assert.False(GameGUIManager.Visible);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void PlayLoadsTheSavedLocationThroughAFadeAndTheNodeSavesItsArrival()
	{
		Start();
		NewProfile("Ann");
		Click("Play");
		Assert.Equal(FirstScene.StartScene, Application.loadedLevelName);
		// Play writes the start scene into the profile's vars.txt as its current location.
		Assert.Contains("string profile_currentLocation " + FirstScene.StartScene, File.ReadAllLines(Vars("Ann")));
		AudioSource[] sources = GameObject.Find("AudioManager").GetComponents<AudioSource>();
		Assert.Equal(new[] { "Ascent music", "Ascent wind" }, new[] { sources[0].clip.name, sources[1].clip.name });
		Assert.True(GameGUIManager.Interactive);

		// A node the game goes on to, with the same music and a first responder.
		AudioClip music = sources[0].clip;
		ArrivalAction arrival = null;
		Player.RegisterScene("gdsouth_07", () =>
		{
			new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 384;
			Node node = new GameObject("Node").AddComponent<Node>();
			node.m_BGM = music;
			node.m_firstResponder = node.gameObject.AddComponent<OnStateLauncher>();
			node.m_firstResponder.m_launches = new[] { new OnStateLauncher.Launch { m_actionQueue = node.gameObject.AddComponent<ActionQueue>() } };
			arrival = node.gameObject.AddComponent<ArrivalAction>();
		});
		Player.Run(1f);
		float time = sources[0].time;
		SceneLoader.LoadSceneThroughBlack("gdsouth_07");
		// Five steps into the fade the old scene is still loaded and input is locked out.
		Player.Step(5);
		Assert.True(SkippableLockout.Active());
		Assert.Equal(FirstScene.StartScene, Application.loadedLevelName);
		Player.Run(1f);
		Assert.Equal("gdsouth_07", Application.loadedLevelName);
		Assert.False(SkippableLockout.Active());
		Assert.Equal(0f, Fader().color.a, 3);
		Assert.Equal("gdsouth_07", StateManager.GetString("profile_currentLocation"));
		Assert.True(StateManager.GetBool("Visited_gdsouth_07"));
		Assert.Contains("string profile_currentLocation gdsouth_07", File.ReadAllLines(Vars("Ann")));
		Assert.True(arrival.Ran);
		// The new node names the same clip, so the music keeps playing on. The wind is not carried
		// over.
		Assert.Same(music, sources[0].clip);
		Assert.True(sources[0].time > time);
		Assert.False(sources[1].isPlaying);

		// Back at the title, Play goes to the saved location, not the start scene.
		Player.Key(KeyCode.Escape);
		Player.Run(1f);
		Click("Exit to Title");
		Click("Play");
		Assert.Equal("gdsouth_07", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void InGameButtonsOpenTheBookByHintAndByTapRaiseTheInventoryAndSkipThroughTheLockout()
	{
		Start();
		NewProfile("Ann");
		Click("Play");
		foreach (KeyCode key in new[] { KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.Alpha2 })
		{
			Player.Key(key);
			Player.Step();
		}
		Tap(974, 718);
		Assert.True(Book.Open);
		Assert.Equal(BookTab.MAP, Book.CurrentTab);
		Assert.Contains("Find the journal in the mausoleum.", Player.Screen);
		// Without maus_1_hasBook the book icon does nothing; once it is set, the same tap opens
		// the book.
		Tap(50, 50);
		Assert.False(Book.Open);
		Tap(50, 50);
		Assert.False(Book.Open);
		StateManager.Set("maus_1_hasBook", true);
		Tap(50, 50);
		Assert.True(Book.Open);
		Tap(50, 50);

		Transform tab = GameObject.Find("In-Game GUI(Clone)/Inventory Tab").transform;
		float down = tab.position.y;
		Tap(762, 34);
		Assert.Equal(down + 100, tab.position.y, 3);
		// The raised tab sits 100 higher, so it is tapped at 34 + 100.
		Tap(762, 134);
		Assert.Equal(down, tab.position.y, 3);

		ActionQueue queue = new GameObject("Cutscene").AddComponent<ActionQueue>();
		WaitAction wait = queue.gameObject.AddComponent<WaitAction>();
		wait.m_seconds = 60;
		wait.m_log = new System.Collections.Generic.List<string>();
		// A critical queue turns the lockout on, and the tap at (974, 50) skips it.
		queue.MakeCritical();
		queue.StartActionQueue();
		Tap(974, 50);
		Assert.Contains("skip Cutscene", wait.m_log);
		Assert.False(SkippableLockout.Active());
		Assert.NotNull(CompletionFanfare.Go());
		Assert.Empty(Player.Exceptions);
	}

	// ---- helpers ----

	static void Start()
	{
		FirstScene.Build();
		// One second lets the title's menus settle before anything is clicked.
		Player.Run(1f);
	}

	/// <summary>Types a name on the device keyboard and presses enter.</summary>
	static void NewProfile(string name)
	{
		Player.Type(name);
		Player.Enter();
		Player.Run(1f);
	}

	static void Tap(float x, float y)
	{
		Player.Tap(new Vector2(x, y));
		Player.Run(1f);
	}

	static Material Fader()
	{
		return GameObject.Find("Engine(Clone)/Fullscreen Fader").GetComponent<MeshRenderer>().material;
	}

	static string FolderOf(string name)
	{
		return Directory.GetDirectories(ProfileManager.ProfilesPath).Select(Path.GetFileName)
			.First(d => File.ReadAllText(Path.Combine(ProfileManager.ProfilesPath, d, "id.txt")) == name);
	}

	static string Vars(string name)
	{
		return Path.Combine(ProfileManager.ProfilesPath, FolderOf(name), "vars.txt");
	}
}

/// <summary>An action that notes it ran.</summary>
public class ArrivalAction : Action
{
	public bool Ran;
	public override string ActionName { get { return "arrival"; } }
	protected override IEnumerator _StartAction() { Ran = true; yield break; }
}
