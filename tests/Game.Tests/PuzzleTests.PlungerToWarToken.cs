/*
 * Drives the game's puzzle components through a scripted player. Each test declares state
 * variables, builds a small scene inside Player.Load and steps frames. It then taps or drags at
 * world positions and asserts on StateManager variables, component flags and how many times an
 * action queue ran. Several tests change a state variable partway through and expect a component's
 * Active flag or behaviour to follow at once, so the puzzles must react to state changes rather
 * than read them only on load. Queues, Car and Orb at the end build the scene parts that repeat.
 */
using UnityEngine;
using Xunit;

public partial class PuzzleTests : GameTest
{
	// ---- plungers ----

	[Fact]
	public void PlungersWakeAtFivePlacedAndSolveOnlyWithTheCrest()
	{
		DeclareState();
		// Four placed plungers is one short of the five the puzzle needs, so Active starts false
		// and only turns true once the count is set to five below.
		StateManager.Set("gdsouth_23_plungerPlacedCount", 4);
		PlungerPuzzle puzzle = null;
		Player.Load(() =>
		{
			Systems();
			puzzle = new GameObject("Puzzle").AddComponent<PlungerPuzzle>();
			puzzle.m_overlays = new GameObject("Overlays");
			puzzle.m_actionQueue = Queue();
			puzzle.m_pieces = new PlungerPuzzlePiece[3];
			for (int i = 0; i < 3; i++)
			{
				PlungerPuzzlePiece piece = MakeBox("Plunger" + i, new Vector3(i * 100 - 100, 0, 0), 60).AddComponent<PlungerPuzzlePiece>();
				Anim(piece.gameObject);
				piece.m_linkedOverlay = new GameObject("Overlay" + i);
				piece.m_linkedOverlay.transform.parent = puzzle.m_overlays.transform;
				piece.m_linkedOverlay.active = false;
				// The solution pattern is pieces 0 and 2 on and piece 1 off; each tap toggles a
				// piece's state and shows or hides its overlay.
				piece.m_requiredState = i != 1;
				puzzle.m_pieces[i] = piece;
			}
		});
		Player.Step();
		PlungerPuzzlePiece[] p = puzzle.m_pieces;
		Assert.False(puzzle.Active);
		StateManager.Set("gdsouth_23_plungerPlacedCount", 5);
		Assert.True(puzzle.Active);

		// The right pattern without the crest clue does nothing.
		Tap(p[0].transform.position);
		Tap(p[2].transform.position);
		Player.Run(1);
		// Piece 0 has toggled on and shows its overlay, yet the puzzle stays active because
		// quest_has_crest is still unset.
		Assert.True(p[0].m_state && p[0].m_linkedOverlay.active && puzzle.Active);

		StateManager.Set("quest_has_crest", true);
		// With the crest set, tapping piece 1 turns it on and then off again, which restores the
		// solution pattern; the second tap is the one that completes the puzzle.
		Tap(p[1].transform.position);
		Assert.True(p[1].m_linkedOverlay.active);
		Tap(p[1].transform.position);
		Player.Run(1);
		Assert.False(puzzle.Active);
		// The completion queue has run exactly once and the overlays are cleared; the later tap
		// leaves piece 1 off, so a solved puzzle no longer toggles its pieces.
		Assert.Equal(1, Runs(puzzle.m_actionQueue));
		Assert.False(p[0].m_linkedOverlay.active);
		Tap(p[1].transform.position);
		Assert.False(p[1].m_state);
		Assert.Empty(Player.Exceptions);
	}

	// ---- safe ----

	[Fact]
	public void SafeOpensOnTheGoalSymbolsAndAWrongPressSpinsTheWheels()
	{
		DeclareState();
		// All three clues are set so the safe handle is usable once the zoomup is open.
		foreach (string clue in new[] { "clue_gdnorth_1", "clue_gdnorth_2", "clue_gdnorth_3" }) StateManager.Set(clue, true);
		SafeButton safe = null;
		Zoomup zoomup = null;
		SafeSelect[] wheels = new SafeSelect[2];
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root);
			safe = Part(root, "Handle", new Vector3(0, -200, 0), 60, 10).AddComponent<SafeButton>();
			safe.gameObject.AddComponent<Animation>();
			safe.m_actionQueue = Queue();
			safe.m_selectors = wheels;
			for (int i = 0; i < 2; i++)
			{
				wheels[i] = new GameObject("Wheel" + i, typeof(MeshRenderer), typeof(UVScroller)).AddComponent<SafeSelect>();
				// Goal symbols are 3 and 7 on a wheel of eight symbols.
				wheels[i].m_goalSymbol = 3 + 4 * i;
				Part(root, "Dial" + i, new Vector3(i * 200 - 100, 0, 0), 100, 10).AddComponent<SafeSelectButton>().m_selector = wheels[i];
			}
		});
		Player.Step();
		OpenZoomup(zoomup);
		Assert.True(safe.Active);

		// Pressing the handle with the wrong symbols starts a lockout while the wheels spin fast
		// (vertical scroll rate above 1); the lockout ends within two seconds and the safe's queue
		// does not run.
		Tap(safe.transform.position);
		Player.Run(0.5f);
		Assert.True(SkippableLockout.Active());
		Assert.True(wheels[0].GetComponent<UVScroller>().m_bgScrollRate.y > 1);
		Player.Run(1.5f);
		Assert.False(SkippableLockout.Active());
		Assert.Equal(0, Runs(safe.m_actionQueue));

		// Above a dial's centre steps forward, below steps back.
		for (int i = 0; i < 2; i++)
		{
			// Forward steps needed, wrapped into 0..7; for example, goal 3 from symbol 5 gives (3
			// - 5 + 8) % 8 = 6.
			int steps = (wheels[i].m_goalSymbol - wheels[i].m_symbol + 8) % 8;
			for (int n = 0; n < steps; n++)
			{
				Tap(new Vector3(i * 200 - 100, 30, 0));
				Player.Run(0.3f);
			}
			// One tap below the centre steps back, so the wheel shows the goal minus one, modulo 8
			// (goal 3 shows 2). The tap above then returns it to the goal, which checks both
			// directions and the wrap.
			Tap(new Vector3(i * 200 - 100, -30, 0));
			Player.Run(0.3f);
			Assert.Equal((wheels[i].m_goalSymbol + 7) % 8, wheels[i].m_symbol);
			Tap(new Vector3(i * 200 - 100, 30, 0));
			Player.Run(0.3f);
		}
		// Wheel 1 rests on symbol 7 and its texture is offset by 7/8 vertically, so each symbol
		// takes one eighth of the scrolling strip.
		Assert.Equal(new Vector2(0, 7 / 8f), wheels[1].GetComponent<UVScroller>().BgOffset);
		Tap(safe.transform.position);
		Player.Run(1);
		Assert.Equal(1, Runs(safe.m_actionQueue));
		Assert.False(safe.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- gem slide ----

	[Fact]
	public void GemSlideTurnsItsRingAndCompletesOnlyOnceTheDolphinFixedIt()
	{
		DeclareState();
		SlidePuzzle puzzle = null;
		SlidePuzzleKnob knob = null;
		Zoomup zoomup = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root);
			puzzle = root.gameObject.AddComponent<SlidePuzzle>();
			knob = Part(root, "Knob", Vector3.zero, 60, 10).AddComponent<SlidePuzzleKnob>();
			knob.m_cycle = new SlidePuzzleSquare[4];
			for (int i = 0; i < 4; i++)
			{
				SlidePuzzleSquare square = new GameObject("Square" + i).AddComponent<SlidePuzzleSquare>();
				// The four squares sit 120 units from the knob and are rotated 90 degrees
				// clockwise each: square 0 is at the top, then right, bottom and left.
				square.transform.position = Quaternion.Euler(0, 0, -90 * i) * new Vector3(0, 120, 0);
				// Square colours alternate 0, 1, 0, 1 and each gem starts with the other colour,
				// so one turn of the ring puts every gem on a matching square.
				square.m_color = (SlidePuzzleColor)(i % 2);
				square.m_gem = new GameObject("Gem" + i).AddComponent<SlidePuzzleGem>();
				square.m_gem.m_color = (SlidePuzzleColor)((i + 1) % 2);
				square.m_gem.transform.position = square.transform.position;
				knob.m_cycle[i] = square;
			}
			puzzle.m_squares = knob.m_cycle;
			puzzle.m_knobs = new[] { knob };
		});
		Player.Step();
		SlidePuzzleSquare[] squares = puzzle.m_squares;
		SlidePuzzleGem first = squares[0].m_gem;
		OpenZoomup(zoomup);
		Assert.False(puzzle.Active);

		// Before the fix every gem slides on, but the matching ring does not complete.
		Tap(knob.transform.position);
		Player.Run(0.7f);
		// One turn hands the gem from square 0 to square 1 and moves it to that square's position.
		Assert.Same(first, squares[1].m_gem);
		Assert.Equal(squares[1].transform.position, first.transform.position);
		Assert.True(System.Array.TrueForAll(squares, s => s.m_gem.m_color == s.m_color));
		Player.Run(1);
		// Matching colours alone do not solve the puzzle while gdsouth_06_puzzleFixed is unset.
		Assert.False(StateManager.GetBool("gdsouth_06_solved"));

		// A second turn puts the colours out of step again; the fix flag then makes the puzzle
		// active, and a third turn matches the colours and solves it. After that the zoomup closes
		// and the puzzle goes inactive.
		Tap(knob.transform.position);
		Player.Run(0.7f);
		StateManager.Set("gdsouth_06_puzzleFixed", true);
		Assert.True(puzzle.Active);
		Tap(knob.transform.position);
		Player.Run(0.7f);
		Assert.True(StateManager.GetBool("gdsouth_06_solved"));
		Player.Run(1);
		Assert.Null(Zoomup.Current);
		Assert.False(puzzle.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- spot the difference ----

	[Fact]
	public void SpotTheDifferenceCountsDownFindsAndCompletesAtNone()
	{
		DeclareState("bool spot_1", "bool spot_2", "bool spot_3");
		// One of the three differences is already found, so the counter starts at 2.
		StateManager.Set("spot_1", true);
		SpotPuzzle puzzle = null;
		Player.Load(() =>
		{
			Systems();
			MakeLocalText(LocalizationMode.Development).m_keysFile = Shipped("Local Keys.txt");
			puzzle = new GameObject("Puzzle").AddComponent<SpotPuzzle>();
			puzzle.m_vars = new[] { "spot_1", "spot_2", "spot_3" };
			puzzle.m_text = new GameObject("Text").AddComponent<TextMesh>();
			puzzle.m_counter = new GameObject("Counter").AddComponent<TextMesh>();
			puzzle.m_actionQueueOnCompleted = Queue();
		});
		Player.Step();
		Assert.True(puzzle.Active);
		Assert.Equal(new[] { "Differences Remaining", "2" }, new[] { puzzle.m_text.text, puzzle.m_counter.text });

		// A find is the difference's hotspot setting its variable.
		StateManager.Set("spot_3", true);
		Player.Run(1);
		// The counter shows how many listed variables are still unset.
		Assert.Equal("1", puzzle.m_counter.text);
		Assert.Equal(0, Runs(puzzle.m_actionQueueOnCompleted));
		StateManager.Set("spot_2", true);
		Player.Run(1);
		Assert.Equal("0", puzzle.m_counter.text);
		// The completion queue runs once, when the counter reaches 0.
		Assert.Equal(1, Runs(puzzle.m_actionQueueOnCompleted));
		Assert.False(puzzle.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- traffic grid ----

	[Fact]
	public void TrafficCarsSlideOnlyIntoFreeCellsAndTheGoalCarOutCompletes()
	{
		DeclareState();
		TrafficGrid grid = null;
		TrafficCar goal = null, blocker = null;
		Collider back = null;
		Player.Load(() =>
		{
			Systems();
			back = MakeNode().m_backHotspot;
			grid = new GameObject("Grid").AddComponent<TrafficGrid>();
			// The grid's origin is (-150, -180) with 6x6 cells of 60 units, so the centre of cell
			// (x, y) lies at the origin plus ((x + 0.5) * 60, (y + 0.5) * 60). For example, the
			// goal car's cell (1, 2) gives (-60, -30).
			grid.transform.position = new Vector3(-150, -180, 0);
			grid.m_cellsX = grid.m_cellsY = 6;
			grid.m_cellSize = 60;
			grid.m_oppositeCorner = new GameObject("Corner").transform;
			grid.m_oppositeCorner.parent = grid.transform;
			grid.m_oppositeCorner.localPosition = new Vector3(360, 360, 0);
			grid.m_actionQueueOnCompleted = Queue();
			goal = Car("Goal", grid, true, 0, 2);
			goal.m_isGoal = true;
			// The blocker is vertical at column 3 and, with length 2, fills rows 1 and 2. The
			// horizontal goal car in row 2 can therefore advance only to x = 1, where it covers
			// columns 1 and 2.
			blocker = Car("Blocker", grid, false, 3, 1);
			grid.m_cars = new[] { goal, blocker };
		});
		Player.Step();
		// The vertical car stops the goal car one cell short of it.
		Drag(goal.transform.position, goal.transform.position + new Vector3(300, 0, 0));
		Assert.Equal(new[] { 1, 2 }, new[] { goal.m_gridX, goal.m_gridY });
		Assert.Equal(new Vector3(-60, -30, 0), goal.transform.position);
		Assert.True(back.gameObject.active);
		// While a car is held down, the node's back hotspot is hidden; this is checked after two
		// frames.
		Player.MouseDown(ScreenOf(blocker.transform.position));
		Player.Step(2);
		Assert.False(back.gameObject.active);
		// The drag overshoots the top of the grid, and the test expects the blocker to stop at row
		// 4, the highest start that keeps both of its cells inside six rows. This frees column 3
		// in row 2.
		Player.MouseMove(ScreenOf(new Vector3(60, 300, 0)));
		Player.MouseUp();
		Player.Step(4);
		Assert.Equal(new[] { 3, 4 }, new[] { blocker.m_gridX, blocker.m_gridY });
		Assert.Equal(0, Runs(grid.m_actionQueueOnCompleted));

		Drag(goal.transform.position, goal.transform.position + new Vector3(300, 0, 0));
		// At x = 4 the goal car covers columns 4 and 5, the right edge of the grid, and the
		// completion queue runs once.
		Assert.Equal(4, goal.m_gridX);
		Player.Run(1);
		Assert.Equal(1, Runs(grid.m_actionQueueOnCompleted));
		Assert.False(grid.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- Pandora orbs ----

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PandoraOrbsActivateInTurnTheNinthByTheRingAndTheTenthDeactivationSavesTheLocation(bool ring)
	{
		DeclareState("bool orb_a", "bool orb_b", "bool orb_c", "bool orb_a_off", "bool orb_b_off", "bool orb_c_off");
		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Player"));
		// Starting at seven lit orbs makes the three taps the eighth, ninth and tenth activations.
		StateManager.Set("orb_active_count", 7);
		StateManager.Set("quest_has_ring", ring);
		ProfileManager.CurrentProfile.Save();
		PandoraOrbActions actions = null;
		PandoraOrb[] orbs = new PandoraOrb[3];
		Player.RegisterScene("ark_orbs", () =>
		{
			Systems();
			MakeNode();
			actions = new GameObject("Orb actions").AddComponent<PandoraOrbActions>();
			actions.m_activationActions = Queues(8);
			actions.m_deactivationActions = Queues(10);
			actions.m_penultimateActivationRing = Queue();
			actions.m_penultimateActivationNoRing = Queue();
			actions.m_ultimateActivation = Queue();
			actions.m_postUltimateDeactivation = Queue();
			for (int i = 0; i < 3; i++) orbs[i] = Orb("orb_" + "abc"[i], new Vector3(i * 200 - 200, 0, 0));
		});
		Application.LoadLevel("ark_orbs");
		Player.Step(2);
		Assert.False(orbs[0].m_additiveGlow.gameObject.active);

		Tap(orbs[0].transform.position);
		// The eighth activation runs activation queue 7, so the queues are indexed by the previous
		// count.
		Assert.Equal(1, Runs(actions.m_activationActions[7]));
		Assert.True(StateManager.GetBool("orb_a") && StateManager.GetBool("orb_foundAny"));
		Player.Run(1.5f);
		Assert.True(orbs[0].m_additiveGlow.gameObject.active);
		// Tapping an orb that is already lit does not count again: the count stays at 8.
		Tap(orbs[0].transform.position);
		Assert.Equal(8, StateManager.GetInt("orb_active_count"));

		Tap(orbs[1].transform.position);
		// Which of the two ninth-activation queues runs depends only on quest_has_ring.
		Assert.Equal(new[] { ring ? 1 : 0, ring ? 0 : 1 }, new[] { Runs(actions.m_penultimateActivationRing), Runs(actions.m_penultimateActivationNoRing) });
		Player.Run(1.5f);
		Tap(orbs[2].transform.position);
		Assert.Equal(1, Runs(actions.m_ultimateActivation));
		Player.Run(1.5f);

		// In the endgame the lit orbs take clicks again, and each one put out counts down.
		StateManager.Set("orb_isEndgame", true);
		// A deactivation count of 8 makes the two taps run deactivation queues 8 and 9. Only the
		// second, the tenth, records the scene name in orb_savedLocation.
		StateManager.Set("orb_deactivated_count", 8);
		Application.LoadLevel("ark_orbs");
		Player.Step(2);
		// With the endgame flag set, the reloaded lit orbs sit on the default layer, so they
		// accept taps again.
		Assert.Equal(Layer.DEFAULT, orbs[0].gameObject.layer);
		Tap(orbs[0].transform.position);
		Assert.Equal(1, Runs(actions.m_deactivationActions[8]));
		Assert.False(orbs[0].m_additiveGlow.gameObject.active);
		Assert.Equal("", StateManager.GetString("orb_savedLocation"));
		Tap(orbs[1].transform.position);
		Assert.Equal(1, Runs(actions.m_deactivationActions[9]));
		Assert.True(StateManager.GetBool("orb_b_off"));
		Assert.Equal("ark_orbs", StateManager.GetString("orb_savedLocation"));
		Assert.Empty(Player.Exceptions);
	}

	// ---- teleport arch ----

	[Fact]
	public void TeleportArchPlaysNoPowerUntilPoweredThenTeleportsOnce()
	{
		DeclareState();
		TeleportArch arch = null;
		Player.Load(() =>
		{
			Systems();
			arch = MakeBox("Arch", Vector3.zero, 200).AddComponent<TeleportArch>();
			arch.m_lightning = new GameObject("Lightning").AddComponent<Lightning>();
			arch.m_lightning.m_sprites = new[] { new GameObject("Bolt").AddComponent<Sprite>() };
			arch.m_teleportAnim = Anim(new GameObject("Teleport"));
			arch.m_noPower = Queue();
		});
		Player.Step();
		Assert.False(arch.m_lightning.Enabled);
		Tap(arch.transform.position);
		// Until gdsouth_06_solved is set, a tap runs only the no-power queue and does not
		// teleport.
		Assert.Equal(1, Runs(arch.m_noPower));
		Assert.False(StateManager.GetBool("gdsouth_07_actuallyOnIsland"));

		StateManager.Set("gdsouth_06_solved", true);
		Tap(arch.transform.position);
		// Once the arch is powered, a tap starts a skippable lockout, and the island flag is set
		// only after about a second, when the teleport has played out.
		Assert.True(SkippableLockout.Active());
		Assert.False(StateManager.GetBool("gdsouth_07_actuallyOnIsland"));
		Player.Run(1);
		Assert.False(SkippableLockout.Active());
		Assert.True(StateManager.GetBool("Visited_gdsouth_xx") && StateManager.GetBool("gdsouth_07_actuallyOnIsland"));
		// After teleporting, the arch is non-interactive, so a further tap does not run the
		// no-power queue again.
		Assert.Equal(Layer.NON_INTERACTIVE, arch.gameObject.layer);
		Tap(arch.transform.position);
		Assert.Equal(1, Runs(arch.m_noPower));
		Assert.Empty(Player.Exceptions);
	}

	// ---- war statue and tokens ----

	[Fact]
	public void WarTokenDroppedOnTheStatueStartsItsQueueAndTheStatueStepsUpToTheRing()
	{
		DeclareState("bool inv_token", "bool inv_gem", "int war_tokensPlaced", "int war_tokensAnimated");
		InventoryItem token = InventoryTests.Item("Token", "inv_token"), gem = InventoryTests.Item("Gem", "inv_gem");
		InventoryTests.Bar bar = null;
		WarTokenCatcher catcher = null;
		Player.Load(() =>
		{
			Systems();
			MakeLocalText(LocalizationMode.Development).m_keysFile = Shipped("Local Keys.txt");
			bar = InventoryTests.MakeBar(token, gem);
			catcher = MakeBox("Statue", new Vector3(200, 200, 0), 100).AddComponent<WarTokenCatcher>();
			catcher.m_tokens = new[] { token };
			catcher.m_actionQueues = new[] { Queue() };
		});
		Player.Step();
		StateManager.Set("inv_token", true);
		StateManager.Set("inv_gem", true);
		Tap(bar.Tab.transform.position);
		Player.Run(0.6f);
		// The gem is not among the catcher's tokens, so dropping it there leaves its icon in slot
		// 1 and runs no queue.
		Drag(bar.Slots[1].transform.position, catcher.transform.position);
		Player.Run(2);
		Assert.Equal(gem.m_icon, bar.Slots[1].GetSpriteUV());
		Assert.Equal(0, Runs(catcher.m_actionQueues[0]));
		Drag(bar.Slots[0].transform.position, catcher.transform.position);
		// The token's queue runs during the drop itself, with no extra frames needed.
		Assert.Equal(1, Runs(catcher.m_actionQueues[0]));

		// On the next visit the statue plays each placed token in turn; the fourth shows the ring.
		StateManager.Set("war_tokensPlaced", 4);
		// Four tokens are placed and two are already animated, so the statue plays two more. The
		// animated count rises from 2 to 3 to 4 about a second apart, and then the ring is
		// revealed.
		StateManager.Set("war_tokensAnimated", 2);
		Player.Load(() =>
		{
			WarStatue statue = new GameObject("War statue").AddComponent<WarStatue>();
			statue.m_tokenPlacedVar = "war_tokensPlaced";
			statue.m_tokenAnimatedVar = "war_tokensAnimated";
		});
		Player.Step();
		Assert.True(SkippableLockout.Active());
		Player.Run(0.7f);
		// The crossfade time is 0.5 while the statue plays and goes back to 0 when the sequence
		// ends.
		Assert.Equal(0.5f, Appearance.CrossfadeTime);
		Assert.Equal(3, StateManager.GetInt("war_tokensAnimated"));
		Player.Run(1);
		Assert.Equal(4, StateManager.GetInt("war_tokensAnimated"));
		Assert.False(StateManager.GetBool("war_11_signetRingRevealed"));
		Player.Run(1);
		Assert.True(StateManager.GetBool("war_11_signetRingRevealed"));
		Assert.Equal(0f, Appearance.CrossfadeTime);
		Assert.False(SkippableLockout.Active());
		Assert.Empty(Player.Exceptions);
	}

	// ---- the scene's parts ----

	static ActionQueue[] Queues(int count)
	{
		ActionQueue[] queues = new ActionQueue[count];
		// Each index gets its own queue, so a test can check which activation or deactivation ran
		// by index.
		for (int i = 0; i < count; i++) queues[i] = Queue();
		return queues;
	}

	static TrafficCar Car(string name, TrafficGrid grid, bool horizontal, int x, int y)
	{
		// Places the car at its cell centre in grid-local space using a fixed 60, which must match
		// the grid's m_cellSize. Every car built here has length 2.
		TrafficCar car = Part(grid.transform, name, new Vector3((x + 0.5f) * 60, (y + 0.5f) * 60, 0), 50).AddComponent<TrafficCar>();
		car.gameObject.AddComponent<Draggable>();
		car.m_isHorizontal = horizontal;
		car.m_gridX = x;
		car.m_gridY = y;
		car.m_length = 2;
		return car;
	}

	static PandoraOrb Orb(string name, Vector3 at)
	{
		PandoraOrb orb = MakeBox(name, at, 80).AddComponent<PandoraOrb>();
		// The orb's state variable and activation variable share its name, and the deactivation
		// variable adds "_off", matching the variables the orb test declares.
		orb.GetComponent<MetaState>().m_stateVars = new[] { name };
		orb.m_activatedVar = name;
		orb.m_deactivatedVar = name + "_off";
		orb.m_additiveGlow = new GameObject(name + " glow", typeof(MeshRenderer)).AddComponent<PandoraOrbGlow>();
		orb.m_electricEffect = Anim(new GameObject(name + " sparks"));
		return orb;
	}
}
