/*
 * Exercises location scripts in book scenes. Each test declares state, registers or loads scene
 * contents, and visits scenes through Visit. It then checks sprites, state variables,
 * SkippableLockout and Player.Exceptions. Time passes through Player.Run and Player.Step, so the
 * asserts follow how a script moves between states over seconds or frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LocationTests : BookSceneTest
{
	[Fact]
	public void ArtLightFadesInFromDaylightOnceAndBackToDaylightWithTheSceptre()
	{
		DeclareState();
		SpriteUV off = MakeFrame("off", 8, 8);
		// Five schemes; index 4 is the daylight frame the fade starts from and returns to.
		SpriteUV[] schemes = { MakeFrame("red", 8, 8), MakeFrame("green", 8, 8), MakeFrame("blue", 8, 8), MakeFrame("violet", 8, 8), MakeFrame("day", 8, 8) };
		Sprite light = null;
		Player.RegisterScene("art_04", () =>
		{
			light = new GameObject("Light").AddComponent<Sprite>();
			ArtLight art = light.gameObject.AddComponent<ArtLight>();
			art.m_offSprite = off;
			art.m_colorSprites = schemes;
		});
		Player.Load(() => Systems(true));
		// Scheme 2 is set before the first visit. The light opens in daylight under a lockout,
		// fades to scheme 2 within seven seconds, then stores 2 as the old scheme and lifts the
		// lockout.
		StateManager.Set("art_04_colourScheme", 2);
		Visit("art_04");
		Assert.Same(schemes[4], light.GetSpriteUV());
		Assert.True(SkippableLockout.Active());
		Player.Run(7);
		Assert.Same(schemes[2], light.GetSpriteUV());
		Assert.Equal(2, StateManager.GetInt("art_04_oldColourScheme"));
		Assert.False(SkippableLockout.Active());

		// With the old scheme already matching, a revisit shows it at once and takes no lockout.
		Visit("art_04");
		Assert.Same(schemes[2], light.GetSpriteUV());
		Assert.False(SkippableLockout.Active());

		// Holding the sceptre fades the light back to daylight and stores 4 as the old scheme.
		StateManager.Set("quest_has_sceptre", true);
		Visit("art_04");
		Player.Run(4);
		Assert.Same(schemes[4], light.GetSpriteUV());
		Assert.Equal(4, StateManager.GetInt("art_04_oldColourScheme"));
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void BathysphereLeverRunsTheQueueForTheCluesFoundOrTheQuickRide()
	{
		DeclareState();
		BathysphereLever lever = null;
		Player.Load(() =>
		{
			Systems();
			lever = MakeBox("Lever", Vector3.zero, 100).AddComponent<BathysphereLever>();
			lever.m_noPartsActionQueue = Queue();
			lever.m_partialPartsActionQueue = Queue();
			lever.m_allPartsActionQueue = Queue();
			lever.m_quickActionQueue = Queue();
		});
		Player.Step();
		// Same order as the expected counts below: no parts, partial, all parts, quick.
		ActionQueue[] queues = { lever.m_noPartsActionQueue, lever.m_partialPartsActionQueue, lever.m_allPartsActionQueue, lever.m_quickActionQueue };
		// With no clues the first tap runs the no-parts queue; after one clue the second runs the
		// partial queue.
		Tap(lever.transform.position);
		StateManager.Set("clue_gdsouth_2", true);
		Tap(lever.transform.position);
		Assert.Equal(new[] { 1, 1, 0, 0 }, queues.Select(Runs));
		StateManager.Set("clue_gdsouth_1", true);
		StateManager.Set("clue_gdsouth_3", true);
		// With all three clues the all-parts queue runs; once the tram has been used, the quick
		// queue runs instead.
		Tap(lever.transform.position);
		StateManager.Set("gdsouth_12_tram_used", true);
		Tap(lever.transform.position);
		Assert.Equal(new[] { 1, 1, 1, 1 }, queues.Select(Runs));
		Assert.False(SkippableLockout.Active());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void BlossomsHideUntilTheirStateThenBloomAndTheCollectedOneFliesOff()
	{
		DeclareState("int garden_blossoms");
		Sprite[] blossoms = new Sprite[2];
		Sprite collect = null;
		Player.Load(() =>
		{
			Systems();
			Blossomer blossomer = new GameObject("Blossomer").AddComponent<Blossomer>();
			blossomer.m_blossomVar = "garden_blossoms";
			for (int i = 0; i < 2; i++)
			{
				blossoms[i] = new GameObject("Blossom" + i).AddComponent<Sprite>();
				blossoms[i].m_spriteUV = MakeFrame("blossom" + i, 16, 16);
			}
			blossomer.m_blossoms = blossoms;
			blossomer.m_collectBlossom = collect = new GameObject("Collect", typeof(Animation)).AddComponent<Sprite>();
			collect.m_spriteUV = MakeFrame("collect", 16, 16);
		});
		// Saved before the first step, which is expected to blank the blossoms until their state
		// is reached.
		SpriteUV first = blossoms[0].m_spriteUV;
		Player.Step();
		Assert.Null(blossoms[0].GetSpriteUV());

		// A count of 1 starts the bloom under a lockout. Seven seconds later blossom 0 shows and
		// the collected one is hidden and pushed beyond z -1900. The variable has moved on to 2.
		StateManager.Set("garden_blossoms", 1);
		Player.Run(1);
		Assert.True(SkippableLockout.Active());
		Player.Run(6);
		Assert.Same(first, blossoms[0].GetSpriteUV());
		Assert.Null(collect.GetSpriteUV());
		Assert.True(collect.transform.position.z < -1900);
		Assert.Equal(2, StateManager.GetInt("garden_blossoms"));
		Assert.False(SkippableLockout.Active());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ElevatorRidesFloorByFloorOpensTheFloorsExitAndLeavesFromTheGround()
	{
		DeclareState("bool war_13_button1Gone", "bool war_13_floor1Locked", "bool war_13_floor2Locked");
		StateManager.Set("war_13_button1Gone", true);
		Elevator elevator = null;
		ElevatorExit exit = null;
		Zoomup zoomup = null;
		Player.RegisterScene("war_13", () =>
		{
			Transform root;
			zoomup = MakeZoomup(out root);
			elevator = new GameObject("Elevator").AddComponent<Elevator>();
			elevator.m_doors = Anim(new GameObject("Doors")).GetComponent<Sprite>();
			elevator.m_doorsOpenUV = MakeFrame("open", 8, 8);
			elevator.m_doorsClosedUV = MakeFrame("closed", 8, 8);
			elevator.m_backNode = "war_12";
			elevator.m_buttonGlows = new Sprite[3];
			elevator.m_zoomupButtonGlows = new Sprite[3];
			for (int i = 0; i < 3; i++)
			{
				elevator.m_buttonGlows[i] = new GameObject("Glow" + i).AddComponent<Sprite>();
				elevator.m_zoomupButtonGlows[i] = new GameObject("Zoomup glow" + i).AddComponent<Sprite>();
				// Buttons 0, 1 and 2 sit at y -100, 0 and 100 (i * 100 - 100), so taps at those
				// heights press them.
				GameObject button = Part(root, "Button" + i, new Vector3(0, i * 100 - 100, 0), 60, 10);
				// Only button 1 carries a state variable, and it is set above, so that button
				// refuses presses.
				button.AddComponent<MetaState>().m_stateVars = i == 1 ? new[] { "war_13_button1Gone" } : new string[0];
				button.AddComponent<ElevatorButton>().m_elevator = elevator;
				button.GetComponent<ElevatorButton>().m_floor = i;
			}
			elevator.m_exit = exit = MakeBox("Exit", new Vector3(300, 0, 0), 100).AddComponent<ElevatorExit>();
			// Index 0 is empty because the ground floor leaves through m_backNode rather than an
			// exit.
			exit.m_lockVars = new[] { "", "war_13_floor1Locked", "war_13_floor2Locked" };
			exit.m_exits = new[] { "", "war_14", "war_15" };
		});
		Player.Load(() => Systems(true));
		Visit("war_13");
		Assert.Same(elevator.m_doorsClosedUV, elevator.m_doors.GetSpriteUV());
		// On arrival the doors are closed and the exit cannot be clicked until a floor with an
		// exit is reached.
		Assert.Equal(Layer.NON_INTERACTIVE, exit.gameObject.layer);
		OpenZoomup(zoomup);

		// A button taken out by its state refuses the press; floor 2 rides past floor 1.
		Tap(new Vector3(0, 0, 0));
		Assert.Equal(0, StateManager.GetInt("war_13_elevatorFloor"));
		Tap(new Vector3(0, 100, 0));
		// Half a second into the ride to floor 2, the floor-1 glow is lit and the floor still
		// reads 0; by two seconds it reads 2.
		Player.Run(0.5f);
		Assert.Equal(new[] { false, true, false }, elevator.m_buttonGlows.Select(g => g.renderer.enabled));
		Assert.Equal(0, StateManager.GetInt("war_13_elevatorFloor"));
		Player.Run(1.5f);
		Assert.Equal(2, StateManager.GetInt("war_13_elevatorFloor"));
		Assert.True(elevator.m_zoomupButtonGlows[2].renderer.enabled);
		// At floor 2 the exit becomes clickable and the zoomup closes; the exit leads to
		// m_exits[2], war_15.
		Assert.Equal(Layer.DEFAULT, exit.gameObject.layer);
		Assert.Null(Zoomup.Current);
		Tap(exit.transform.position);
		Player.Run(1);
		Assert.Equal("war_15", Application.loadedLevelName);

		Visit("war_13");
		// On return the doors are already open; button 0 rides down and the elevator then leaves
		// to war_12, its back node.
		Assert.Same(elevator.m_doorsOpenUV, elevator.m_doors.GetSpriteUV());
		OpenZoomup(zoomup);
		Tap(new Vector3(0, -100, 0));
		Player.Run(2.5f);
		Assert.Equal(0, StateManager.GetInt("war_13_elevatorFloor"));
		Player.Run(1);
		Assert.Equal("war_12", Application.loadedLevelName);
		Assert.False(SkippableLockout.Active());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void LadderBlockedHotspotTakesClicksOnlyAtItsLadderPositions()
	{
		DeclareState("bool science_01_shelfEmpty");
		InputRecorder shelf = null;
		Player.Load(() =>
		{
			Systems();
			shelf = MakeBox("Shelf", new Vector3(0, 200, 0), 80).AddComponent<InputRecorder>();
			LadderBlockedHotspot blocked = shelf.gameObject.AddComponent<LadderBlockedHotspot>();
			// With no ladder position set yet, the first tap is ignored.
			blocked.m_validLadderPositions = new[] { 2, 3 };
			blocked.m_otherVar = "science_01_shelfEmpty";
		});
		Player.Step();
		Tap(shelf.transform.position);
		Assert.Empty(shelf.Got);
		StateManager.Set("science_01_ladderPos", 3);
		Tap(shelf.transform.position);
		// Each accepted tap records a down and an up, so the count grows by two.
		Assert.Equal(2, shelf.Got.Count);

		// The other variable blocks it too, as soon as it is set; a disabled hotspot follows the state again once enabled.
		StateManager.Set("science_01_shelfEmpty", true);
		Tap(shelf.transform.position);
		Assert.Equal(2, shelf.Got.Count);
		// The object is switched off and on before the state changes, to show that the re-enabled
		// hotspot follows the state again.
		shelf.gameObject.active = false;
		shelf.gameObject.active = true;
		StateManager.Set("science_01_shelfEmpty", false);
		StateManager.Set("science_01_ladderPos", 2);
		Tap(shelf.transform.position);
		Assert.Equal(4, shelf.Got.Count);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void EndgameShakesTheCameraWhileEnabledButNotInExcludedScenes()
	{
		DeclareState();
		Player.RegisterScene("ark_hall", () => MakeNode());
		Player.RegisterScene("ark_escape", () => MakeNode());
		Player.Load(() =>
		{
			Systems(true);
			GameObject go = new GameObject("Endgame");
			go.AddComponent<Endgame>().m_excludedLevels = new[] { "ark_escape" };
			// No debris, so only camera movement is compared.
			go.AddComponent<Shaker>().m_debrisPerSecond = 0;
		});
		Visit("ark_hall");
		Transform cam = Camera.main.transform;
		Vector3 home = cam.position;
		// Setting shakerEnabled turns automatic shaking on in a scene that is not excluded.
		StateManager.Set("shakerEnabled", true);
		Assert.True(Shaker.AutoShake);
		Player.Step(3);
		Assert.NotEqual(home, cam.position);

		Visit("ark_escape");
		Assert.False(Shaker.AutoShake);
		Player.Step(5);
		Assert.Equal(home, cam.position);
		// A cinematic shake moves the camera even in an excluded scene, and has it back at home
		// after 4.1 seconds.
		Shaker.CinematicShake();
		Player.Step(3);
		Assert.NotEqual(home, cam.position);
		Player.Run(4.1f);
		Assert.Equal(home, cam.position);

		// A cinematic shake that starts while a random one moves the camera still ends at home.
		Visit("ark_hall");
		// Waits until a random shake has moved the camera before starting the cinematic one.
		Assert.True(Player.RunUntil(() => cam.position != home, 13));
		Shaker.CinematicShake();
		Visit("ark_escape");
		Player.Run(4.1f);
		Assert.Equal(home, cam.position);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void EndGameResetterClosesTheBookAndForgetsTheLastHint()
	{
		HintAtMaus3();
		Assert.True(Book.Open);
		Assert.NotNull(Book.CurrentChallenge);

		// Loading the resetter closes the book, clears its challenge, returns to the journal tab
		// and clears NewContent.
		Player.Load(() => new GameObject("Resetter").AddComponent<EndGameResetter>());
		Player.Step();
		Assert.False(Book.Open);
		Assert.Null(Book.CurrentChallenge);
		Assert.Equal(BookTab.JOURNAL, Book.CurrentTab);
		Assert.False(Book.NewContent);

		// The same challenge's hint counts as fresh again.
		HintStatus.Fullness = 1f;
		Tap(HintButtonAt);
		// Two fresh-hint log lines, one from the hint given at the start and one now, show that
		// the resetter forgot the last challenge.
		Assert.Equal(2, Player.Log.Count(l => l.StartsWith("Received fresh DAG hint")));
		Assert.Empty(Player.Exceptions);
	}

	static void Visit(string scene)
	{
		// Loads the scene and steps twice before the caller's asserts.
		Application.LoadLevel(scene);
		Player.Step(2);
	}
}
