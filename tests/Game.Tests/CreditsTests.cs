/*
 * Drives the credits roll the way a player reaches it: a new profile is made, a spoiler variable
 * is set or cleared, and Credits is clicked on the main menu. Frames then run while the test
 * checks the screen text, the GUI alpha and the loaded level. Both credits tests go through Scene,
 * which registers the title scene so that each return to it is counted in m_exitLoads.
 * QuitPageTests writes a quit address file, or leaves it out, and checks what is opened and logged
 * as the game quits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreditsTests : GameTest
{
	/// <summary>
	/// How many times the title scene was built; a roll must end in exactly one exit.
	/// </summary>
	int m_exitLoads;
	/// <summary>The credits' title block: its two lines' keys.</summary>
	static readonly string[] Title = { Credits.m_credits[2].Split('\t')[1], Credits.m_credits[3].Split('\t')[1] };

	[Fact]
	public void BlocksFadeInAndOutInTurnAndTheRollEndsInTheExitLevel()
	{
		Credits credits = Scene(false);
		Player.Step();
		// The first block fades in: the title lines, without the hidden spoiler heading.
		Assert.Equal(Title.Select(LocalText.Get), Player.Screen);
		Assert.DoesNotContain("To Be Continued...", Player.Screen);
		Assert.True(GUI.color.a < 0.1f);
		// By 1.5 s the fade in is over, so alpha sits at 1.
		Player.Run(1.5f);
		Assert.Equal(1f, GUI.color.a);
		// Hold is 1 + 0.25 per line (4 lines): the fade out runs from 2.52 s to 3.02 s.
		Player.Run(1.3f);
		Assert.InRange(GUI.color.a, 0.1f, 0.9f);
		// At 1.5 + 1.3 + 0.8 = 3.6 s the first block has faded out and the next block is on
		// screen.
		Player.Run(0.8f);
		Assert.Equal(new[] { "Executive Producers", "Sam Rivers", "Pat Lindqvist", "Jo Hartley" }, Player.Screen.ToArray());

		// 60 s bounds the whole roll, so the assert fails if the title scene never loads.
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Title", 60f));
		Assert.Equal(1, m_exitLoads);
		// A destroyed component converts to false, so this shows the credits object went away with
		// the level load.
		Assert.False(credits);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void SpoilerLinesShowOnlyWhenTheirVariableIsSetAndATapSkipsOnce()
	{
		Scene(true);
		Player.Step();
		// With the variable set, the spoiler heading is the first block, and the title block
		// follows it at 3.6 s.
		Assert.Equal(new[] { "To Be Continued..." }, Player.Screen.ToArray());
		Player.Run(3.6f);
		Assert.Equal(Title.Select(LocalText.Get), Player.Screen);

		// The second tap must not start a second exit, which is why the count below must stay at 1
		// even a second later.
		Tap(Vector3.zero);
		Tap(Vector3.zero);
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == "Title", 2f));
		Player.Run(1f);
		Assert.Equal(1, m_exitLoads);
	}

	/// <summary>The start, a new profile, then Credits clicked on the main menu: the roll's first frame.</summary>
	Credits Scene(bool spoilers)
	{
		FirstScene.Build();
		// The title scene's builder counts each load before it builds the scene.
		Player.RegisterScene(FirstScene.TitleScene, () => { m_exitLoads++; FirstScene.BuildTitle(); });
		Player.Run(1);
		Player.Type("Ann");
		Player.Enter();
		Player.Run(1);
		StateManager.Set("orb_escapeSequence", spoilers);
		Player.Click("Credits");
		// The clicked menu has 3 s to reach the credits level before the test fails.
		Assert.True(Player.RunUntil(() => Application.loadedLevelName == FirstScene.CreditsScene, 3f));
		return GameObject.Find("Credits").GetComponent<Credits>();
	}
}

/// <summary>The web page opened when the game quits.</summary>
public class QuitPageTests : GameTest
{
	[Theory]
	[InlineData("https://example.org/more\nhttp://example.org/second", "https://example.org/more", null)]
	[InlineData("ftp://example.org/file", null, "Warning: URL found, but is not a web address.")]
	[InlineData("not an address", null, "Warning: URL file found, but there was a problem")]
	[InlineData(null, null, "No URL file found at: ")]
	public void QuitOpensTheFirstLineOfQuitUrlWhenItIsAWebAddress(string file, string opened, string logged)
	{
		// The data path points into this test's own folder, so the quit file is read from a fresh
		// TextAssets directory.
		Application.dataPath = System.IO.Path.Combine(DataPath, "Assets");
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.dataPath, "TextAssets"));
		// The null case writes no file, which produces the missing-file log.
		if (file != null) System.IO.File.WriteAllText(System.IO.Path.Combine(Application.dataPath, "TextAssets", "quitURL.txt"), file);
		Player.Load(() => new GameObject("Quit", typeof(OpenWebpageOnQuit)));
		Player.Step();
		Application.Quit();
		// Only the first line is opened, and only when it is an http or https address; the other
		// three cases open nothing.
		Assert.Equal(opened == null ? new string[0] : new[] { opened }, Player.OpenedURLs.ToArray());
		if (logged != null) Assert.Contains(Player.Log, l => l.StartsWith(logged));
		// The game quits in every case, whether or not an address was found.
		Assert.True(Player.Quitting);
	}
}
