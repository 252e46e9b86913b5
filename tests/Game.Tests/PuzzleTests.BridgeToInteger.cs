/*
 * Drives seven puzzles through a simulated player. Each test declares its state and builds its
 * scene inside Player.Load after Systems(). It then steps a frame so the components start, taps or
 * drags at world positions, and checks puzzle fields, saved state variables and how many times an
 * action queue ran. Puzzles built under MakeZoomup wait for OpenZoomup; the bridge and gate tests
 * tap before opening to show that the tap is ignored. A drag holds the dragged object 45 units
 * above the pointer, so drops aim 45 below the spot where the object should land, and every test
 * ends by requiring that Player saw no exceptions. The static helpers at the end build the
 * repeated parts.
 */
using UnityEngine;
using Xunit;

public partial class PuzzleTests : GameTest
{
	// ---- bridge lights-out ----

	[Fact]
	public void BridgeLightsEveryTileThroughTheZoomupAndSavesTheSolve()
	{
		DeclareState();
		BridgePuzzle puzzle = null;
		Zoomup zoomup = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root, new Vector3(300, 200, 0));
			puzzle = root.gameObject.AddComponent<BridgePuzzle>();
			puzzle.m_gridSprite = new GameObject("Grid").AddComponent<Sprite>();
			puzzle.m_tiles = new BridgePuzzleTile[25];
			for (int i = 0; i < 25; i++)
			{
				// Index i maps to x = i % 5 and y = i / 5, so tile 12 is (2, 2), the centre,
				// placed at the origin.
				int x = i % 5, y = i / 5;
				BridgePuzzleTile tile = Part(root, "Tile" + i, new Vector3(x * 60 - 120, y * 60 - 120, 0), 56, 10).AddComponent<BridgePuzzleTile>();
				tile.gameObject.AddComponent<Sprite>();
				tile.m_gridX = x;
				tile.m_gridY = y;
				// A tile starts on when its step distance from the centre is more than 1, so only
				// the centre and its four neighbours, tiles 7, 11, 12, 13 and 17, start off.
				tile.m_on = Mathf.Abs(x - 2) + Mathf.Abs(y - 2) > 1;
				puzzle.m_tiles[i] = tile;
			}
		});
		Player.Step();
		BridgePuzzleTile[] tiles = puzzle.m_tiles;
		// Before the zoomup opens, this tap changes nothing.
		Tap(tiles[12].transform.position);
		Assert.False(tiles[12].m_on);

		OpenZoomup(zoomup);
		Assert.True(puzzle.Active);
		Tap(tiles[0].transform.position);
		// Tapping corner tile 0 flips it and its neighbours 1 and 5, which were all on at the
		// start; the diagonal tile 6 stays on.
		Assert.Equal(new[] { false, false, false, true }, new[] { tiles[0].m_on, tiles[1].m_on, tiles[5].m_on, tiles[6].m_on });
		Tap(tiles[0].transform.position);
		// The second tap on tile 0 flips the same three back, so the puzzle is still unsolved.
		Assert.False(StateManager.GetBool("war_02_solved"));

		// Tapping the centre flips the five tiles that were off, which lights all 25 and saves
		// war_02_solved.
		Tap(tiles[12].transform.position);
		Assert.True(System.Array.TrueForAll(tiles, t => t.m_on));
		Assert.Equal(0.4f, tiles[12].renderer.material.color.a, 3);
		Assert.True(StateManager.GetBool("war_02_solved"));
		// After 3.5 seconds the solved puzzle has closed its zoomup and is no longer active.
		Player.Run(3.5f);
		Assert.Null(Zoomup.Current);
		Assert.False(puzzle.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- constellation ----

	[Fact]
	public void ConstellationLocksStarsDroppedOnTheirGoalAndCompletes()
	{
		DeclareState("bool science_05_locked_Orion", "bool science_05_locked_Lyra");
		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Player"));
		// Saving before the load puts Orion's lock into the profile, so the puzzle starts with
		// Orion locked at its goal.
		StateManager.Set("science_05_locked_Orion", true);
		ProfileManager.CurrentProfile.Save();
		Constellation orion = null, lyra = null;
		Collider back = null;
		ActionQueue done = null;
		Player.Load(() =>
		{
			Systems();
			back = MakeNode().m_backHotspot;
			ConstellationPuzzle puzzle = new GameObject("Puzzle").AddComponent<ConstellationPuzzle>();
			puzzle.m_actionQueueOnCompleted = done = Queue();
			orion = Star("Orion", new Vector3(-200, 0, 0), new Vector3(-150, 150, 0));
			lyra = Star("Lyra", new Vector3(200, -100, 0), new Vector3(150, 150, 0));
			puzzle.m_constellations = new[] { orion, lyra };
		});
		Player.Step();
		Assert.True(orion.Locked);
		Assert.Equal(new Vector3(-150, 150, 0), orion.transform.position);

		// Held 45 above the pointer, Lyra lands at (100, 150), 50 short of its goal at (150, 150),
		// and stays loose.
		Drag(lyra.transform.position, new Vector3(100, 105, 0));
		Assert.False(lyra.Locked);
		// While the puzzle is unfinished, the back hotspot stays active and the completion queue
		// has not run.
		Assert.True(back.gameObject.active);
		Assert.Equal(0, Runs(done));

		// This drop lands at (145, 145), 5 off the goal on each axis, which is close enough to
		// lock and to save science_05_locked_Lyra.
		Drag(lyra.transform.position, new Vector3(145, 100, 0));
		Assert.True(lyra.Locked);
		Assert.True(StateManager.GetBool("science_05_locked_Lyra"));
		Player.Run(1);
		// With both stars locked, the completion queue runs once and no puzzle is left active.
		Assert.Equal(1, Runs(done));
		Assert.Null(Puzzle.m_activePuzzle);
		Assert.Empty(Player.Exceptions);
	}

	// ---- decanting ----

	[Fact]
	public void DecantingPoursUntilTheGoalLevelThenSavesAndLeaves()
	{
		DeclareState("bool science_10_decanted");
		DecantingWater left = null, right = null;
		DecantingTap fillLeft = null, fillRight = null, emptyRight = null;
		DecantingTransfer jug = null;
		Player.Load(() =>
		{
			Systems();
			MakeNode();
			DecantingPuzzle puzzle = new GameObject("Puzzle").AddComponent<DecantingPuzzle>();
			puzzle.m_stateVar = "science_10_decanted";
			puzzle.m_ejectionNode = "science_10";
			// Left holds 7 and is the goal jug at level 4; right holds 3.
			left = Water("Left", 7, puzzle);
			left.m_isGoal = true;
			left.m_goalLevel = 4;
			right = Water("Right", 3, puzzle);
			fillLeft = DecantTap("FillLeft", new Vector3(-300, 200, 0), true, left);
			fillRight = DecantTap("FillRight", new Vector3(300, 200, 0), true, right);
			emptyRight = DecantTap("EmptyRight", new Vector3(300, -200, 0), false, right);
			jug = MakeBox("Jug", new Vector3(0, -100, 0), 40).AddComponent<DecantingTransfer>();
			// Moving the collider centre up 80 puts the jug's grab area around (0, -20), where
			// both pour drags start.
			jug.GetComponent<BoxCollider>().center = new Vector3(0, 80, 0);
			jug.m_leftTarget = left;
			jug.m_rightTarget = right;
			jug.m_angleThreshold = 45;
			jug.m_resetSpeed = 90;
		});
		Player.Step();
		Tap(fillRight.transform.position);
		Tap(fillLeft.transform.position);
		Player.Run(2.5f);
		// Both taps have filled their jugs within 2.5 seconds, so this pour finds both jugs full
		// and leaves 7 and 3.
		Drag(new Vector3(0, -20, 0), new Vector3(100, -100, 0));
		Player.Run(1);
		Assert.Equal(new[] { 7, 3 }, new[] { left.WaterLevel, right.WaterLevel });

		Tap(emptyRight.transform.position);
		Player.Run(1);
		// Once right is emptied, the same drag pours left into right: 7 minus 3 leaves the goal
		// level 4 in left.
		Drag(new Vector3(0, -20, 0), new Vector3(100, -100, 0));
		Assert.Equal(new[] { 4, 3 }, new[] { left.WaterLevel, right.WaterLevel });
		// The solve is saved after a delay: false now, true two seconds later, and one more second
		// leaves for the ejection node science_10.
		Assert.False(StateManager.GetBool("science_10_decanted"));
		Player.Run(2);
		Assert.True(StateManager.GetBool("science_10_decanted"));
		Player.Run(1);
		Assert.Equal("science_10", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void DecantingShowsTheLevelOfTheLatestPourWhenAnEarlierFillIsStillRunning()
	{
		DeclareState();
		DecantingWater left = null, right = null;
		DecantingTap fillLeft = null;
		Player.Load(() =>
		{
			Systems();
			DecantingPuzzle puzzle = new GameObject("Puzzle").AddComponent<DecantingPuzzle>();
			left = Water("Left", 7, puzzle);
			right = Water("Right", 3, puzzle);
			fillLeft = DecantTap("FillLeft", new Vector3(-300, 200, 0), true, left);
		});
		Player.Step();
		// The fill starts a rise towards 7, and the transfer right after it moves 3 into right and
		// leaves left at 4.
		Tap(fillLeft.transform.position);
		left.TransferTo(right);
		Player.Run(2.5f);
		Assert.Equal(4, left.WaterLevel);
		// The expected surface is -50 + 4 / 7 * 100 / 2, about -21.43, which is the latest pour's
		// level and not the fill's 7.
		Assert.Equal(-50 + 4 / 7f * 100 / 2, left.transform.position.y, 3);
		Assert.Empty(Player.Exceptions);
	}

	// ---- gate lights ----

	[Fact]
	public void GateButtonsToggleTheirLightsAndAllLitOpensTheGate()
	{
		DeclareState();
		Zoomup zoomup = null;
		GateLight[] lights = new GateLight[3];
		GateButton[] buttons = new GateButton[3];
		ActionQueue done = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root, new Vector3(300, 200, 0));
			GatePuzzle puzzle = root.gameObject.AddComponent<GatePuzzle>();
			puzzle.m_actionQueue = done = Queue();
			for (int i = 0; i < 3; i++)
			{
				lights[i] = new GameObject("Light" + i, typeof(MeshRenderer)).AddComponent<GateLight>();
				lights[i].transform.parent = root;
				buttons[i] = Part(root, "Button" + i, new Vector3(i * 100 - 100, -100, 0), 60, 10).AddComponent<GateButton>();
				buttons[i].gameObject.AddComponent<Sprite>();
				buttons[i].m_puzzle = puzzle;
			}
			puzzle.m_lights = lights;
			// Button 0 toggles lights 0 and 1, button 1 toggles lights 1 and 2, and button 2
			// toggles light 2 only.
			buttons[0].m_lights = new[] { lights[0], lights[1] };
			buttons[1].m_lights = new[] { lights[1], lights[2] };
			buttons[2].m_lights = new[] { lights[2] };
		});
		Player.Step();
		// Outside the zoomup this tap leaves light 0 dark.
		Tap(buttons[0].transform.position);
		Assert.False(lights[0].Lit);

		OpenZoomup(zoomup);
		Tap(buttons[0].transform.position);
		Tap(buttons[1].transform.position);
		// Button 0 lights 0 and 1, then button 1 turns 1 off and 2 on, which gives lit, dark, lit.
		Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(lights, l => l.renderer.enabled));
		// Button 1 again gives lit, lit, dark, and button 2 lights the last one, so all three are
		// lit and the gate queue runs once.
		Tap(buttons[1].transform.position);
		Tap(buttons[2].transform.position);
		Player.Run(1);
		Assert.Equal(1, Runs(done));
		Assert.Empty(Player.Exceptions);
	}

	// ---- Towers of Hanoi ----

	[Fact]
	public void HanoiRefusesABigPieceOnASmallOneAndCompletesOnTheGoalPost()
	{
		DeclareState();
		Zoomup zoomup = null;
		HanoiPost[] posts = new HanoiPost[3];
		HanoiPiece big = null, small = null;
		ActionQueue done = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root, new Vector3(300, 200, 0));
			HanoiPuzzle puzzle = root.gameObject.AddComponent<HanoiPuzzle>();
			puzzle.m_actionQueue = done = Queue();
			for (int i = 0; i < 3; i++)
			{
				posts[i] = new GameObject("Post" + i).AddComponent<HanoiPost>();
				posts[i].transform.parent = root;
				// Posts stand at x = -200, 0 and 200, and post 2 is the goal.
				posts[i].transform.position = new Vector3(i * 200 - 200, 0, 0);
			}
			posts[2].m_isGoalPost = true;
			big = HanoiDisc("Big", root, 0, 80);
			// Both discs are created at the origin: the big one with ordering 0 and the small one
			// with ordering 1.
			small = HanoiDisc("Small", root, 1, 40);
			puzzle.m_posts = (HanoiPost[])posts.Clone();
			puzzle.m_startPost = posts[0];
			puzzle.m_pieces = new[] { small, big };
		});
		Player.Step();
		OpenZoomup(zoomup);

		// Each drag aims 45 below a post so the disc is let go over it; this first drag takes the
		// small disc from post 0 to post 1.
		Drag(posts[0].transform.position, posts[1].transform.position - new Vector3(0, 45, 0));
		Assert.Same(posts[1], small.m_currentPost);
		// The next drag from post 0 takes the big disc, which post 1 refuses because the small one
		// is there, so it returns to post 0's exact position.
		Drag(posts[0].transform.position, posts[1].transform.position - new Vector3(0, 45, 0));
		Assert.Same(posts[0], big.m_currentPost);
		Assert.Equal(posts[0].transform.position, big.transform.position);

		// Big onto the goal post and then small on top leaves the goal stack as big, then small,
		// and the queue runs once.
		Drag(posts[0].transform.position, posts[2].transform.position - new Vector3(0, 45, 0));
		Drag(posts[1].transform.position, posts[2].transform.position - new Vector3(0, 45, 0));
		Assert.Equal(new[] { big, small }, posts[2].m_stack);
		Player.Run(1);
		Assert.Equal(1, Runs(done));
		Assert.Empty(Player.Exceptions);
	}

	// ---- hex circuit ----

	[Fact]
	public void HexCircuitConductsOnceTheBrokenPieceIsRepairedAndTurned()
	{
		DeclareState("bool gdsouth_15_wrecked", "bool gdsouth_15_solved");
		// Setting gdsouth_15_wrecked before the load lets the puzzle start with its middle piece
		// broken.
		StateManager.Set("gdsouth_15_wrecked", true);
		HexCircuitPuzzle puzzle = null;
		HexCircuitPuzzlePiece middle = null, goal = null;
		HexCircuitItemCatcher catcher = null;
		InventoryItem wire = ScriptableObject.CreateInstance<InventoryItem>();
		Player.Load(() =>
		{
			Systems();
			InventoryDisplay inventory = new GameObject("Inventory").AddComponent<InventoryDisplay>();
			inventory.m_inventoryItems = new InventoryItem[0];
			inventory.m_itemGraphicSlots = inventory.m_itemCountSlots = new Sprite[0];
			// the pieces come before the puzzle: its Start reads their turned (random) rotations
			HexCircuitPuzzlePiece source = HexPiece("Source", 0, true, 0);
			// Pieces stand at x = gridX * 56. The source and the goal are fixed, the source
			// connecting on side 0 and the goal on side 3, while the turnable middle connects on
			// sides 0 and 3.
			source.m_isSource = true;
			middle = HexPiece("Middle", 1, false, 0, 3);
			middle.gameObject.AddComponent<MetaState>().m_stateVars = new[] { "gdsouth_15_fixed3" };
			goal = HexPiece("Goal", 2, true, 3);
			goal.m_isGoal = true;
			goal.m_goalAnimation = Anim(goal.gameObject, 1);
			puzzle = new GameObject("Circuit").AddComponent<HexCircuitPuzzle>();
			puzzle.gameObject.AddComponent<MetaState>().m_stateVars = new[] { "gdsouth_15_wrecked" };
			puzzle.m_stateVar = "gdsouth_15_solved";
			puzzle.m_aqOnComplete = Queue();
			puzzle.m_repairItem = wire;
			puzzle.m_pieces = new[] { source, middle, goal };
			catcher = MakeBox("Catcher", middle.transform.position, 50).AddComponent<HexCircuitItemCatcher>();
			catcher.m_puzzle = puzzle;
			catcher.m_spot = 3;
		});
		Player.Step();
		Assert.True(puzzle.Active);
		Assert.True(middle.Broken);
		int rotation = middle.m_rotation;
		Tap(middle.transform.position);
		Player.Run(0.3f);
		// A broken piece ignores taps: after the 0.3 second turn time its rotation is unchanged.
		Assert.Equal(rotation, middle.m_rotation);

		// the repair wire dropped on the broken slot, as the inventory's drop hands it over
		Assert.Equal(ItemUsage.WrongItem, catcher.TryUsing(ScriptableObject.CreateInstance<InventoryItem>()));
		// Only the puzzle's repair item is accepted, and only once; after the repair the same wire
		// is refused.
		Assert.Equal(ItemUsage.Accepted, catcher.TryUsing(wire));
		Assert.Equal(ItemUsage.WrongItem, catcher.TryUsing(wire));
		Assert.False(middle.Broken);
		// Up to six taps, one full turn of a six-sided piece, turn the middle until the goal
		// lights.
		for (int i = 0; i < 6 && !goal.Lit; i++)
		{
			Tap(middle.transform.position);
			Player.Run(0.3f);
		}
		// Sides 0 and 3 are opposite, so the middle lines up at rotation 0 or 3, both multiples of
		// 3.
		Assert.Equal(0, middle.m_rotation % 3);
		Assert.True(goal.Lit);
		// Four seconds later the completion queue has run once and the puzzle object is inactive.
		Player.Run(4);
		Assert.Equal(1, Runs(puzzle.m_aqOnComplete));
		Assert.False(puzzle.gameObject.active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- integer sliders ----

	[Fact]
	public void IntegerSlidersOpenOnlyOnceTheCodeIsKnown()
	{
		DeclareState();
		Zoomup zoomup = null;
		IntegerButton[] buttons = new IntegerButton[3];
		IntegerDisplay display = null;
		ActionQueue done = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root, new Vector3(300, 200, 0));
			IntegerPuzzle puzzle = root.gameObject.AddComponent<IntegerPuzzle>();
			puzzle.m_actionQueue = done = Queue();
			int[] values = { 16, 12, 18 };
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = Part(root, "Slider" + i, new Vector3(i * 100 - 100, 0, 0), 40, 10).AddComponent<IntegerButton>();
				buttons[i].gameObject.AddComponent<Draggable>();
				buttons[i].m_value = values[i];
				// Each slider's positions 0, 1 and 2 sit at y 100, 0 and -100.
				buttons[i].m_ySet = new float[] { 100, 0, -100 };
			}
			puzzle.m_buttons = buttons;
			// Sliders start at positions 1, 0 and 2, where the first display digit shows 2.
			puzzle.m_startPositions = new[] { 1, 0, 2 };
			display = new GameObject("Display").AddComponent<IntegerDisplay>();
			display.m_digits = new[] { new GameObject("D0").AddComponent<Sprite>(), new GameObject("D1").AddComponent<Sprite>(), new GameObject("D2").AddComponent<Sprite>() };
			display.m_numbers = new SpriteUV[10];
			for (int i = 0; i < 10; i++) display.m_numbers[i] = MakeFrame("n" + i, 16, 16);
			display.m_goalValue = 16;
			puzzle.m_displays = new[] { display };
		});
		Player.Step();
		OpenZoomup(zoomup);
		Assert.Same(display.m_numbers[2], display.m_digits[0].GetSpriteUV());

		// Held 45 above the pointer, slider 0 lands at y 100, which is position 0, and slider 1
		// lands at y 0, which is position 1.
		Drag(buttons[0].transform.position, new Vector3(-100, 55, 0));
		Drag(buttons[1].transform.position, new Vector3(0, -45, 0));
		Player.Run(1);
		Assert.Equal(new[] { 0, 1, 2 }, System.Array.ConvertAll(buttons, b => b.m_position));
		// The first digit now shows 6, the last digit of the goal 16, yet nothing runs because
		// gdsouth_21_knowsCode is unset.
		Assert.Same(display.m_numbers[6], display.m_digits[0].GetSpriteUV());
		Assert.Equal(0, Runs(done));

		StateManager.Set("gdsouth_21_knowsCode", true);
		// Once the code is known, a drag that leaves slider 2 on its own spot is enough for the
		// digits to turn half-bright green and for the queue to run once.
		Drag(buttons[2].transform.position, buttons[2].transform.position - new Vector3(0, 45, 0));
		Player.Run(1);
		Assert.Equal(Color.green * 0.5f, display.m_digits[0].renderer.material.color);
		Assert.Equal(1, Runs(done));
		Assert.Empty(Player.Exceptions);
	}

	// ---- the scene's parts ----

	static Constellation Star(string name, Vector3 start, Vector3 goal)
	{
		// A star is a 40-unit draggable box that starts at start and must reach goal.
		Constellation star = MakeBox(name, start, 40).AddComponent<Constellation>();
		star.gameObject.AddComponent<Sprite>();
		Dragger(star.gameObject);
		star.m_startPosition = start;
		star.m_goalPosition = goal;
		return star;
	}

	static DecantingWater Water(string name, int capacity, DecantingPuzzle puzzle)
	{
		DecantingWater water = new GameObject(name).AddComponent<DecantingWater>();
		water.m_capacity = capacity;
		// The level maps onto the range from m_bottom -50 to m_top 50, as the surface check in the
		// second decanting test uses.
		water.m_bottom = -50;
		water.m_top = 50;
		water.m_puzzle = puzzle;
		return water;
	}

	static DecantingTap DecantTap(string name, Vector3 position, bool fill, DecantingWater target)
	{
		DecantingTap tap = MakeBox(name, position, 50).AddComponent<DecantingTap>();
		tap.gameObject.AddComponent<Animation>();
		tap.m_fill = fill;
		tap.m_target = target;
		return tap;
	}

	static HanoiPiece HanoiDisc(string name, Transform root, int ordering, float size)
	{
		// A disc is created at the origin and given only its ordering.
		HanoiPiece piece = Part(root, name, Vector3.zero, size, 10).AddComponent<HanoiPiece>();
		Dragger(piece.gameObject);
		piece.m_ordering = ordering;
		return piece;
	}

	static HexCircuitPuzzlePiece HexPiece(string name, int gridX, bool isFixed, params int[] sides)
	{
		// Pieces stand 56 apart along x, and each side listed in sides gets a connection.
		HexCircuitPuzzlePiece piece = MakeBox(name, new Vector3(gridX * 56, 0, 0), 50).AddComponent<HexCircuitPuzzlePiece>();
		piece.gameObject.AddComponent<Sprite>();
		piece.m_gridX = gridX;
		piece.m_fixed = isFixed;
		foreach (int side in sides) piece.m_connections[side] = true;
		return piece;
	}
}
