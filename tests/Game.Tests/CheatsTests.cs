/*
 * Drives the cheat system with key presses, touches and clicks on its panel. A typed key code
 * enables cheats. Hotkeys then refill the hint and find every hidden object. The backquote or a
 * three-finger turn toggles a panel that holds the lockout while open. The panel's tools (state
 * editor, state loader, teleporter and challenge browser) are used through Player.Click on button
 * labels and Player.Type into its text fields. Scene loads a persistent lockout and Cheats object
 * first, and Press feeds one key per frame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CheatsTests : GameTest
{
	[Fact]
	public void TypedCodeEnablesCheatsThatRefillTheHintAndOpenThePanelToEditDumpAndTeleport()
	{
		Scene();
		HintStatus.Fullness = 0f;
		// The code is C, H, E, A, T; then 2 refills the hint and the backquote opens the panel.
		Press(KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.Alpha2, KeyCode.BackQuote);
		Assert.Contains("Cheats Enabled. Your score will not be saved.", Player.Log);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.True(SkippableLockout.Active());

		// State editor: filter, then type into the variable's field.
		Player.Click("State Editor");
		Player.Type("floor");
		// The second argument picks the field: field 0 is the filter and field 1 is the value of
		// the one variable left.
		Player.Type("3", 1);
		Player.Step(4);
		Assert.Equal(3, StateManager.GetInt("war_13_elevatorFloor"));
		Assert.Contains("war_13_elevatorFloor", Player.Screen);
		Assert.DoesNotContain("profile_currentLocation", Player.Screen);

		// State loader: save a dump, change the state, load the dump back (and go to its location).
		StateManager.Set("profile_currentLocation", "war_02");
		Player.Click("State Loader");
		Player.Type("run1");
		Player.Click("Save");
		Player.Step(4);
		Assert.True(File.Exists(Path.Combine(DataPath, "run1.dmp")));
		Assert.Contains("<SAVED>", Player.Screen);
		StateManager.Set("war_13_elevatorFloor", 5);
		// Clicking the file name loads the dump: the floor goes back to 3 and war_02 is loaded.
		Player.Click("run1.dmp");
		Player.Step(2);
		Assert.Equal(3, StateManager.GetInt("war_13_elevatorFloor"));
		Assert.Equal("war_02", Application.loadedLevelName);

		// Teleporter: loads the typed node.
		Player.Click("Teleporter");
		Player.Type("art_09");
		Player.Click("Load Node");
		Player.Step(4);
		Assert.Equal("art_09", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void TheCodeMustBeTypedInOrderAndTheHotkeysWaitForIt()
	{
		Scene();
		HintStatus.Fullness = 0f;
		// A wrong key (or a repeated letter) starts the code again; nothing works before it.
		Press(KeyCode.C, KeyCode.H, KeyCode.X, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.C, KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T);
		// Even the tail C, C, H, E, A, T is rejected, so the repeated C does not begin the code
		// afresh.
		Press(KeyCode.Alpha2, KeyCode.BackQuote);
		Assert.False(Cheats.m_cheatsEnabled);
		Assert.Equal(0f, HintStatus.Fullness);
		Assert.False(Cheats.m_showCheatPanel);

		// Typed right, the code enables them; ` opens and closes the panel, holding the lockout while open.
		Press(KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.BackQuote);
		Assert.True(Cheats.m_showCheatPanel);
		Assert.True(SkippableLockout.Active());
		// Each backquote toggles the panel, and the lockout is held only while the panel is open;
		// the Close Panel button also frees it.
		Press(KeyCode.BackQuote);
		Assert.False(SkippableLockout.Active());
		Press(KeyCode.BackQuote);
		Player.Click("Close Panel");
		Player.Step(2);
		Assert.False(Cheats.m_showCheatPanel);
		Assert.False(SkippableLockout.Active());
		// 1 outside a hidden-object scene only logs.
		Press(KeyCode.Alpha1);
		Assert.Contains("Cheated: Getting all hidden objects", Player.Log);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void StateEditorTakesStringsAndIgnoresTextThatIsNoNumber()
	{
		Scene();
		Press(KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.BackQuote);
		Player.Click("State Editor");
		Player.Type("current");
		// The filter "current" leaves profile_currentLocation, and its field takes the string as
		// typed.
		Player.Type("gdsouth_06", 1);
		Player.Step(4);
		Assert.Equal("gdsouth_06", StateManager.GetString("profile_currentLocation"));
		Assert.Contains((StateManager.GetStateArray().Length - 1) + " filtered variables", Player.Screen);

		StateManager.Set("war_13_elevatorFloor", 2);
		Player.Type("floor");
		// A minus sign alone is no number, so the integer keeps its value of 2.
		Player.Type("-", 1);
		Player.Step(4);
		Assert.Equal(2, StateManager.GetInt("war_13_elevatorFloor"));
	}

	[Fact]
	public void ChallengeBrowserCompletesAReadyChallengeElseOnlyItsDirectPrerequisites()
	{
		Scene();
		Press(KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.BackQuote);
		Player.Click("DAGMaster");
		Player.Step(2);
		// The challenge browser lists each challenge by name in brackets.
		Assert.Contains("[plungers]", Player.Screen);

		// plungers needs reach_island and learn_code: one click completes those two only.
		Player.Click("plungers");
		Player.Step(2);
		Assert.True(StateManager.GetBool("gdsouth_07_actuallyOnIsland"));
		Assert.True(StateManager.GetBool("gdsouth_21_knowsCode"));
		Assert.False(StateManager.GetBool("gdsouth_23_solved"));
		Assert.False(StateManager.GetBool("gdsouth_06_solved"));
		Player.Click("plungers");
		Player.Step(2);
		// The second click finds plungers ready and completes it.
		Assert.True(StateManager.GetBool("gdsouth_23_solved"));

		// The filters hide the challenges that do not match.
		Player.Type("plun");
		Player.Step(2);
		Assert.Contains("[plungers]", Player.Screen);
		Assert.DoesNotContain("[gem_slide]", Player.Screen);
		Assert.Contains("10 filtered challenges", Player.Screen);
	}

	[Fact]
	public void OneFindsEveryHiddenObjectOfTheScene()
	{
		string[] flags = new string[10];
		// One found flag per hidden object, ten in all.
		for (int i = 0; i < 10; i++) flags[i] = "bool ho_1_FoundObject_" + i;
		Scene(flags);
		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Kim"));
		StateManager.Set("profile_currentLocation", "ho_1");
		HiddenObject[] objects = new HiddenObject[10];
		Player.Load(() =>
		{
			MakeLocalText(LocalizationMode.Off);
			TitleNode(false, "ho_1").m_backHotspot = MakeBox("Back", new Vector3(0, -300, 0), 50).collider;
			new GameObject("Fanfare", typeof(CompletionFanfare));
			HiddenObjectScene scene = WithClip(new GameObject("Scene")).AddComponent<HiddenObjectScene>();
			scene.m_hidingAnimation = scene.animation;
			scene.m_normalLabelList = HiddenObjectTests.Labels(1);
			scene.m_smallScreenLabelList = HiddenObjectTests.Labels(1);
			scene.m_smallScreenBacking = new GameObject("Backing").AddComponent<HOListTouchScroller>();
			scene.m_requiredObjects = new HiddenObject[0];
			for (int i = 0; i < 10; i++)
			{
				objects[i] = WithClip(MakeBox("Shell", new Vector3(i * 30, 0, 0), 20)).AddComponent<HiddenObject>();
				objects[i].m_prettyName = "Shell";
			}
			// All ten objects are optional and none is required.
			scene.m_optionalObjects = (HiddenObject[])objects.Clone();
		});
		Player.Step(2);
		Press(KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T, KeyCode.Alpha1);
		// Three seconds give every found object time to hide.
		Player.Run(3f);
		for (int i = 0; i < 10; i++)
		{
			Assert.True(StateManager.GetBool("ho_1_FoundObject_" + i));
			Assert.False(objects[i].gameObject.active);
		}
		// The found flags are saved to the profile's vars.txt.
		Assert.Contains("bool ho_1_FoundObject_9 true", File.ReadAllLines(Path.Combine(DataPath, "profiles", "0", "vars.txt")));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void TheThreeFingerTurnOpensThePanelOnceAndItsCloseFreesTheLockout()
	{
		Scene();
		TurnThreeFingers();
		Assert.True(Cheats.m_showCheatPanel);
		Assert.True(SkippableLockout.Active());
		// The same turn again, on the open panel: one close still frees the lockout.
		TurnThreeFingers();
		// One Close Panel click must free the lockout even after the panel was opened twice.
		Player.Click("Close Panel");
		Player.Step(2);
		Assert.False(Cheats.m_showCheatPanel);
		Assert.False(SkippableLockout.Active());
	}

	/// <summary>Two fingers and a thumb 400 pixels apart swap ends, then lift.</summary>
	static void TurnThreeFingers()
	{
		// Fingers 0 and 1 start at x 100 and finger 2 at x 500, then they swap sides; an empty
		// touch list lifts them all.
		Player.Touches(Finger(0, 100, 100), Finger(1, 100, 300), Finger(2, 500, 200));
		Player.Touches(Finger(0, 500, 100), Finger(1, 500, 300), Finger(2, 100, 200));
		Player.Touches();
		Player.Step(4);
	}

	static Touch Finger(int id, float x, float y)
	{
		return new Touch(id, new Vector2(x, y), TouchPhase.Moved);
	}

	/// <summary>
	/// Declares the given state, loads the shipped challenge graph and a persistent lockout and
	/// Cheats object, then steps once.
	/// </summary>
	static void Scene(params string[] state)
	{
		DeclareState(state);
		ChallengeGraph.Initialize(Shipped("ChallengeGraph.txt"));
		Player.Load(() =>
		{
			new GameObject("Lockout", typeof(SkippableLockout), typeof(DontDestroyOnLoad));
			new GameObject("Cheats", typeof(Cheats), typeof(DontDestroyOnLoad));
		});
		Player.Step();
	}

	static GameObject WithClip(GameObject go)
	{
		// Gives the object an Animation with an empty clip.
		go.AddComponent<Animation>().clip = new AnimationClip();
		return go;
	}

	/// <summary>Each key in its own frame.</summary>
	static void Press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) Player.Key(key);
		// Steps one frame per key plus one more, so the last key's effect has a frame to show.
		Player.Step(keys.Length + 1);
	}
}
