/*
 * Drives the hint meter and the help button in a built book scene. Each test sets state, runs or
 * steps the player, and taps the hint or help button. It then checks the meter's fill, the book's
 * tab and challenge, and which hint user or puzzle is registered. SolvedAction is the last step of
 * a puzzle's completion queue, so a skip can be seen through a state variable. Several tests set
 * HintStatus.Fullness directly instead of waiting for the meter to fill.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>An action a completion queue runs in the scene: marks the puzzle solved.</summary>
public class SolvedAction : Action
{
	public override string ActionName { get { return "Solved"; } }
	/// <summary>
	/// Sets the solved flag and ends at once; the skip test reads this flag to tell that the
	/// puzzle's completion queue ran.
	/// </summary>
	protected override IEnumerator _StartAction() { StateManager.Set("gdsouth_06_solved", true); yield break; }
}

public class HintTests : BookSceneTest
{
	/// <summary>
	/// The first test expects this text on screen after a full press made at location maus_3.
	/// </summary>
	const string PlateHint = "Something is hidden under the plate in the mausoleum.";

	[Fact]
	public void MeterFillsAndAFullPressOpensTheMapOnTheNextChallenge()
	{
		BuildBook();
		StateManager.Set("maus_1_hasBook", true);
		StateManager.Set("profile_currentLocation", "maus_3");
		// One second of play leaves the meter about half full, and 1.1 more seconds bring it to
		// exactly 1, so roughly half per second is capped at full.
		Player.Run(1f);
		Assert.InRange(HintStatus.Fullness, 0.45f, 0.55f);
		Assert.Same(m_hint.m_buttonAnimation.sprites[5], m_hint.m_buttonSprite.GetSpriteUV());
		Assert.True(m_hint.m_surfaceParticles.emit);
		// A press on a half-full meter must not open the book.
		Tap(HintButtonAt);
		Assert.False(Book.Open);

		Player.Run(1.1f);
		Assert.Equal(1f, HintStatus.Fullness);
		Assert.True(m_hint.m_fullParticles.emit);
		Tap(HintButtonAt);
		Assert.True(Book.Open);
		Assert.Equal(BookTab.MAP, Book.CurrentTab);
		// Five steps give the hint time to show and the meter time to drain to near empty.
		Player.Step(5);
		Assert.Contains(PlateHint, Player.Screen);
		Assert.InRange(HintStatus.Fullness, 0f, 0.05f);
	}

	[Fact]
	public void RegisteredHintUserDecidesAndTheSameChallengeOnlyReopensTheBook()
	{
		// Set by the scene builder so the test can compare it with the registered hint user.
		NoFishbookHintHijacker hijacker = null;
		BuildBook(() => hijacker = new GameObject("Hijacker").AddComponent<NoFishbookHintHijacker>());
		StateManager.Set("maus_1_hasBook", true);
		StateManager.Set("profile_currentLocation", "maus_3");
		Player.Step();
		Assert.Same(hijacker, HintStatus.RegisteredHintUser);

		// FALLTHROUGH: the challenge-graph hint, which drains the meter.
		HintStatus.Fullness = 1f;
		Tap(HintButtonAt);
		Assert.True(Book.Open);
		Assert.Same(ChallengeGraph.GetChallenge("maus_3"), Book.CurrentChallenge);
		Player.Step(5);
		Assert.InRange(HintStatus.Fullness, 0f, 0.05f);

		// The same challenge again: the book opens but the meter keeps its fill.
		Tap(Outside);
		HintStatus.Fullness = 1f;
		Tap(HintButtonAt);
		Assert.True(Book.Open);
		Assert.Equal(1f, HintStatus.Fullness);

		// A destroyed user counts as none.
		Object.Destroy(hijacker.gameObject);
		Player.Step();
		Assert.Equal(HintMode.HINT, HintStatus.DetectCurrentMode());
	}

	[Fact]
	public void HijackerStaysOutOnceTheFishClueIsFound()
	{
		DeclareState();
		StateManager.Set("clue_scienceFish_1", true);
		// The clue is set before the hijacker loads, and three steps give it time to register; the
		// test expects it never does.
		Player.Load(() => new GameObject("Hijacker").AddComponent<NoFishbookHintHijacker>());
		Player.Step(3);
		Assert.Null(HintStatus.RegisteredHintUser);
	}

	[Fact]
	public void ActivePuzzleGivesVoiceHelpAndIsSkippedByAHintAfterItsSkipTime()
	{
		Empress1Puzzle puzzle = null;
		AudioClip fanfare = new AudioClip("fanfare", 1f);
		BuildBook(() =>
		{
			new GameObject("Fanfare").AddComponent<CompletionFanfare>().m_soundEffect = fanfare;
			puzzle = new GameObject("GemSlide").AddComponent<Empress1Puzzle>();
			puzzle.m_skipTime = 1f;
			puzzle.m_helpVoice = Voice("Slide the gems home.", 1f);
			puzzle.m_actionQueueOnCompleted = new GameObject("Solved", typeof(ActionQueue), typeof(SolvedAction)).GetComponent<ActionQueue>();
		});
		// Until a puzzle is active, the help button waits 500 units to the right of its place.
		Assert.Equal(HelpAt + Vector3.right * 500f, m_help.transform.position);

		// As the puzzle does when its close-up opens.
		puzzle.Active = true;
		Assert.Equal(HelpAt, m_help.transform.position);
		Tap(HelpAt);
		Assert.Contains("Slide the gems home.", Player.Screen);
		Assert.Same(m_hint.m_skipLabel, m_hint.m_labelSprite.GetSpriteUV());

		// Full meter but still inside the one-second skip time: the press neither opens the book
		// nor ends the puzzle.
		HintStatus.Fullness = 1f;
		Tap(HintButtonAt);
		Assert.True(puzzle.Active);
		Assert.False(Book.Open);

		// Once the skip time set on the puzzle has passed, the mode reads SKIP. A press then
		// clears the active puzzle and both registrations and lifts the lockout. It also runs the
		// completion queue and plays the fanfare on the AudioManager.
		Player.Run(1f);
		Assert.Equal(HintMode.SKIP, HintStatus.DetectCurrentMode());
		Tap(HintButtonAt);
		Player.Step(2);
		Assert.Null(Puzzle.m_activePuzzle);
		Assert.Null(HintStatus.RegisteredHintUser);
		Assert.Null(PuzzleHelp.RegisteredPuzzle);
		Assert.False(SkippableLockout.Active());
		Assert.True(StateManager.GetBool("gdsouth_06_solved"));
		Assert.Contains(GameObject.Find("AudioManager").GetComponents<AudioSource>(), s => s.clip == fanfare && s.isPlaying);
		Assert.Equal(HelpAt + Vector3.right * 500f, m_help.transform.position);
	}

	[Fact]
	public void OnlyTheLatestPuzzleIsActiveAndPlainPuzzlesHelpWithAPopup()
	{
		ConstellationPuzzle first = null, second = null;
		PopupMessage popup = ScriptableObject.CreateInstance<PopupMessage>();
		popup.key = "Join the stars.";
		BuildBook(() =>
		{
			MakePopup<PopupMessageDisplay>();
			first = new GameObject("First").AddComponent<ConstellationPuzzle>();
			second = new GameObject("Second").AddComponent<ConstellationPuzzle>();
			// Both puzzles get empty constellation lists, and only the second has a help popup, so
			// the popup text shown proves which puzzle is registered.
			first.m_constellations = second.m_constellations = new Constellation[0];
			second.m_helpPopup = popup;
		});
		// The puzzle created last is the active one.
		Assert.Same(second, Puzzle.m_activePuzzle);
		Assert.True(PuzzleHelp.RegisteredPuzzle.HelpAvailable);
		Tap(HelpAt);
		Assert.Contains("Join the stars.", Player.Screen);

		// Switching the other one off leaves the active one registered; closing its close-up ends it.
		first.enabled = false;
		Assert.Same(second, HintStatus.RegisteredHintUser);
		second.SendMessage("OnZoomupFinishedClosing");
		Assert.Null(Puzzle.m_activePuzzle);
		Assert.Null(HintStatus.RegisteredHintUser);
	}
}
