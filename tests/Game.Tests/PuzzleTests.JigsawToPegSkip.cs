/*
 * Continues the puzzle tests with the jigsaw, laser grid, eye socket, Maus sliders, microfiche,
 * eight queens and peg skip. The jigsaw and the eye socket are fed from an inventory bar built by
 * InventoryTests.MakeBar. Slot finds an item's slot by its icon, DragItem drags from that slot,
 * and an item whose flag is set only shows after a second of frames. The other puzzles are driven
 * by taps and drags at world positions from helpers such as Cell, QueenTile and PegAt, which must
 * match where the scene placed the parts. Each test checks saved state, the runs of the action
 * queues and that no exceptions were raised.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public partial class PuzzleTests : GameTest
{
	// ---- jigsaw ----

	[Fact]
	public void JigsawTakesItsPiecesFromTheInventoryAndCompletesWhenAllAreLocked()
	{
		DeclareState("bool jig_PiecePlaced0", "bool jig_PiecePlaced1", "bool jig_PieceLocked0", "bool jig_PieceLocked1", "bool inv_a", "bool inv_b", "bool inv_key");
		InventoryItem a = InventoryTests.Item("A", "inv_a"), b = InventoryTests.Item("B", "inv_b"), key = InventoryTests.Item("Key", "inv_key");
		// Each piece's item is disabled by that piece's placed flag, so placing a piece removes it
		// from the inventory.
		a.m_disablers = new[] { "jig_PiecePlaced0" };
		b.m_disablers = new[] { "jig_PiecePlaced1" };
		InventoryTests.Bar bar = null;
		JigsawPuzzle puzzle = null;
		Player.Load(() =>
		{
			Systems(false, -200);
			MakeLocalText(LocalizationMode.Off);
			bar = InventoryTests.MakeBar(a, b, key);
			puzzle = MakeBox("Jigsaw", new Vector3(0, 100, 0), 400).AddComponent<JigsawPuzzle>();
			puzzle.m_stateVarBase = "jig";
			puzzle.m_actionQueueOnCompleted = Queue();
			puzzle.m_pieces = new[] { JigsawPiece(a, new Vector2(-100, 150)), JigsawPiece(b, new Vector2(100, 150)) };
		});
		StateManager.Set("inv_a", true);
		StateManager.Set("inv_key", true);
		// The second of frames lets A and the key show in the bar; both pieces start unplaced and
		// the puzzle inactive.
		Player.Run(1);
		JigsawPiece[] pieces = puzzle.m_pieces;
		Assert.False(pieces[0].Placed || puzzle.Active);

		// The key is not a piece: refused, it flies back.
		DragItem(bar, key, new Vector3(0, 0, 0));
		Assert.NotNull(GameObject.Find("Inventory Pickup Actor Key"));
		Player.Run(2);
		Assert.NotNull(Slot(bar, key));
		Assert.False(StateManager.GetBool("jig_PiecePlaced0"));

		// Piece A lands loose where it is dropped and leaves the inventory.
		DragItem(bar, a, new Vector3(-100, 0, 0));
		// A loose piece sits exactly at the drop point and sets jig_PiecePlaced0.
		Assert.True(pieces[0].Placed && !pieces[0].Locked);
		Assert.Equal(new Vector2(-100, 0), (Vector2)pieces[0].transform.position);
		Assert.True(StateManager.GetBool("jig_PiecePlaced0"));
		Player.Run(1);
		// A second later A's icon is gone from the bar.
		Assert.DoesNotContain(a.m_icon, bar.Icons());

		// Piece B dropped on its goal locks at once; all placed makes the puzzle active.
		StateManager.Set("inv_b", true);
		Player.Run(1);
		// B's drop at (100, 150) equals its goal, so it locks and saves jig_PieceLocked1, and with
		// both pieces placed the puzzle becomes active.
		DragItem(bar, b, new Vector3(100, 150, 0));
		Assert.True(pieces[1].Locked && puzzle.Active);
		Assert.True(StateManager.GetBool("jig_PieceLocked1"));

		// Dragged to its goal (the drag holds the piece 45 above the pointer), A locks and completes.
		Drag(new Vector3(-100, 0, 0), new Vector3(-100, 105, 0));
		Assert.True(pieces[0].Locked);
		// The locked piece snaps to its goal and sits at z -10.
		Assert.Equal(new Vector3(-100, 150, -10), pieces[0].transform.position);
		Player.Run(1);
		// The locked flag, the completion queue run and the puzzle going inactive follow one
		// second later.
		Assert.True(StateManager.GetBool("jig_PieceLocked0"));
		Assert.Equal(1, Runs(puzzle.m_actionQueueOnCompleted));
		Assert.False(puzzle.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- laser grid ----

	[Fact]
	public void LaserGridRunsEveryLevelToTheLastThenSavesAndLeaves()
	{
		DeclareState();
		Player.Load(() =>
		{
			Systems();
			LaserGrid grid = new GameObject("Grid").AddComponent<LaserGrid>();
			grid.m_transition = Anim(new GameObject("Transition"), 2);
			// The laser is built as a prefab that the levels are given, with its two endcaps
			// parented to it.
			LaserGridLaser laser = Player.Prefab(() =>
			{
				GameObject go = new GameObject("Laser", typeof(LineRenderer));
				LaserGridLaser l = go.AddComponent<LaserGridLaser>();
				l.m_endcapA = new GameObject("A", typeof(MeshRenderer)).transform;
				l.m_endcapB = new GameObject("B", typeof(MeshRenderer)).transform;
				l.m_endcapA.parent = l.m_endcapB.parent = go.transform;
				return go;
			}).GetComponent<LaserGridLaser>();
			// Level 1: the emitter fires west; two turns make it fire east onto the target.
			// Level 2: the emitter fires north into a mirror turned away; one turn sends it east.
			grid.m_levels = new[]
			{
				Level("Level1", laser, () => LaserPiece(0, 0, 0, LaserGridDirection.West), () => LaserPiece(2, 0, 0, null)),
				Level("Level2", laser, () => LaserPiece(0, 0, 0, LaserGridDirection.North), () => LaserPiece(2, 2, 0, null), () => LaserPiece(0, 2, 270, null)),
			};
		});
		Player.Run(1.5f);
		// A second and a half in, the first level has been instantiated as a clone.
		LaserGridLevel level1 = GameObject.Find("Level1(Clone)").GetComponent<LaserGridLevel>();
		// Disabled and enabled again, the grid still plays the taps' rotate sound.
		GameObject grid = GameObject.Find("Grid");
		grid.active = false;
		grid.active = true;
		// Cell(0, 0) is the emitter: after one tap the beam misses, and after a second tap it
		// reaches the target at (2, 0).
		Tap(Cell(0, 0));
		Player.Run(0.5f);
		Assert.False(level1.Completed);
		Tap(Cell(0, 0));
		Player.Run(0.5f);
		Assert.True(level1.Completed);

		// Two more seconds remove the completed level and bring in the second one.
		Player.Run(2);
		Assert.Null(GameObject.Find("Level1(Clone)"));
		LaserGridLevel level2 = GameObject.Find("Level2(Clone)").GetComponent<LaserGridLevel>();
		Assert.False(level2.Completed);
		// One tap on the mirror at (0, 2) completes level 2.
		Tap(Cell(0, 2));
		Player.Run(0.5f);
		Assert.True(level2.Completed);
		// The grid saves art_09_completed and art_04_rightAlcoveDone 1.5 seconds after the last
		// level, then loads art_12 within three more seconds.
		Assert.False(StateManager.GetBool("art_09_completed"));

		Player.Run(1.5f);
		Assert.True(StateManager.GetBool("art_09_completed") && StateManager.GetBool("art_04_rightAlcoveDone"));
		Player.Run(3);
		Assert.Equal("art_12", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	// ---- eye sockets ----

	[Fact]
	public void EyeSocketTakesBothEyesInEitherOrderAndRefusesOtherItems()
	{
		DeclareState("bool inv_left", "bool inv_right", "bool inv_key");
		InventoryItem left = InventoryTests.Item("Left", "inv_left"), right = InventoryTests.Item("Right", "inv_right"), key = InventoryTests.Item("Key", "inv_key");
		InventoryTests.Bar bar = null;
		EyeCatcher socket = null;
		Player.Load(() =>
		{
			Systems();
			MakeLocalText(LocalizationMode.Off);
			bar = InventoryTests.MakeBar(left, right, key);
			socket = MakeBox("Socket", new Vector3(0, 100, 0), 100).AddComponent<EyeCatcher>();
			socket.m_eyeLeft = left;
			socket.m_eyeRight = right;
			socket.m_leftEyePlaced = Queue();
			socket.m_rightEyePlaced = Queue();
		});
		StateManager.Set("inv_right", true);
		StateManager.Set("inv_key", true);
		Player.Run(1);

		// The key is refused: its pickup actor flies back and neither queue runs.
		DragItem(bar, key, socket.transform.position);
		Assert.NotNull(GameObject.Find("Inventory Pickup Actor Key"));
		Player.Run(2);
		Assert.Equal(new[] { 0, 0 }, new[] { Runs(socket.m_leftEyePlaced), Runs(socket.m_rightEyePlaced) });
		Assert.NotNull(Slot(bar, key));

		// The right eye fits first and runs only its own queue.
		DragItem(bar, right, socket.transform.position);
		Player.Run(1);
		Assert.Equal(new[] { 0, 1 }, new[] { Runs(socket.m_leftEyePlaced), Runs(socket.m_rightEyePlaced) });

		// The left eye appears in the bar a second after its flag is set, and placing it runs the
		// left queue as well.
		StateManager.Set("inv_left", true);
		Player.Run(1);
		DragItem(bar, left, socket.transform.position);
		Player.Run(1);
		Assert.Equal(new[] { 1, 1 }, new[] { Runs(socket.m_leftEyePlaced), Runs(socket.m_rightEyePlaced) });
		Assert.Empty(Player.Exceptions);
	}

	// ---- Maus sliders ----

	[Fact]
	public void MausLeverResetsTheSlidersUntilTheClueIsHeldThenOpens()
	{
		DeclareState();
		StateManager.Set("maus_3_plateRemoved", true);
		Zoomup zoomup = null;
		MausPuzzle puzzle = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root);
			root.gameObject.layer = 10;
			root.gameObject.AddComponent<MetaState>().m_stateVars = new[] { "maus_3_plateRemoved" };
			puzzle = root.gameObject.AddComponent<MausPuzzle>();
			puzzle.m_actionQueue = Queue();
			// Slider 0 at y 100 must reach position 2, and slider 1 at y -50 must reach position
			// 1.
			puzzle.m_sliders = new[] { MausSlider(root, 100, 2), MausSlider(root, -50, 1) };
			MausLever lever = Part(root, "Lever", new Vector3(200, 0, 0), 60, 10).AddComponent<MausLever>();
			lever.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "pull" };
			lever.m_puzzle = puzzle;
		});
		Player.Step();
		// With maus_3_plateRemoved set, the puzzle exists but only becomes active once its zoomup
		// opens.
		Assert.False(puzzle.Active);
		OpenZoomup(zoomup);
		Assert.True(puzzle.Active);

		MausSlider[] sliders = puzzle.m_sliders;
		// Sliders start at x -50: dragging 100 to the right gives position 2 and dragging 50 gives
		// position 1, which are the goals of the two sliders.
		Drag(new Vector3(-50, 100, 0), new Vector3(50, 100, 0));
		Drag(new Vector3(-50, -50, 0), new Vector3(0, -50, 0));
		Assert.Equal(new[] { 2, 1 }, sliders.Select(s => s.m_position));

		// Without the clue the lever sends even the right sliders home.
		Tap(new Vector3(200, 0, 0));
		// Without clue_maus_1 the pulled lever returns both sliders to position 0 at x -50 within
		// 1.2 seconds.
		Player.Run(1.2f);
		Assert.Equal(new[] { 0, 0 }, sliders.Select(s => s.m_position));
		Assert.Equal(-50f, sliders[0].transform.position.x, 3);
		Assert.Equal(0, Runs(puzzle.m_actionQueue));

		// With the clue held, the same moves and a pull run the queue.
		StateManager.Set("clue_maus_1", true);
		Drag(new Vector3(-50, 100, 0), new Vector3(50, 100, 0));
		Drag(new Vector3(-50, -50, 0), new Vector3(0, -50, 0));
		Tap(new Vector3(200, 0, 0));
		Player.Step();
		Assert.Equal(1, Runs(puzzle.m_actionQueue));
		Assert.Empty(Player.Exceptions);
	}

	// ---- microfiche ----

	[Fact]
	public void MicroficheShowsTheCrestOnlyForTheRightCodeWithAllClues()
	{
		DeclareState();
		StateManager.Set("clue_science_1", true);
		StateManager.Set("clue_science_2", true);
		Zoomup zoomup = null;
		Microfiche fiche = null;
		SpriteUV wrong = MakeFrame("wrong", 64, 64);
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root);
			fiche = new GameObject("Microfiche").AddComponent<Microfiche>();
			// The code is 7, 7, 5; clues 1 and 2 are already set and clue 3 is not.
			fiche.m_code = new[] { 7, 7, 5 };
			fiche.m_incorrectImage = new GameObject("Image").AddComponent<Sprite>();
			fiche.m_correctImage = MakeFrame("crest", 64, 64);
			fiche.m_incorrectSpriteUVs = new[] { wrong };
			fiche.m_rambler = new GameObject("Rambler", typeof(MeshRenderer), typeof(UVScroller)).AddComponent<MicroficheScroller>();
			fiche.m_actionQueueOnCompleted = Queue();
			SpriteUV[] numbers = Enumerable.Range(0, 10).Select(n => MakeFrame(n.ToString(), 16, 16)).ToArray();
			fiche.m_digits = new MicroficheDigit[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject rocker = Part(root, "Rocker" + i, new Vector3(-100 + 100 * i, 0, 0), 60, 10);
				rocker.AddComponent<Sprite>();
				fiche.m_digits[i] = rocker.AddComponent<MicroficheDigit>();
				fiche.m_digits[i].m_spriteUVs = numbers;
				rocker.AddComponent<MicroficheRocker>().m_digit = fiche.m_digits[i];
			}
			Part(root, "Button", new Vector3(0, -150, 0), 60, 10).AddComponent<MicroficheButton>().m_microfiche = fiche;
		});
		Player.Step();
		Assert.True(fiche.Active);
		// submit presses the button, waits 3.5 seconds for the zoomup to close and returns the
		// image shown.
		System.Func<SpriteUV> submit = () =>
		{
			Tap(new Vector3(0, -150, 0));
			Player.Run(3.5f);
			Assert.Null(Zoomup.Current);
			return fiche.m_incorrectImage.GetSpriteUV();
		};

		OpenZoomup(zoomup);
		// Submitting the starting digits shows the wrong image.
		Assert.Same(wrong, submit());

		// 775 with the third clue missing is still wrong.
		OpenZoomup(zoomup);
		// Three taps on rocker 0, three on rocker 1 and five on rocker 2, each 15 below the
		// rocker's centre, set the digits to 7, 7, 5.
		foreach (int i in new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 2, 2 })
			Tap(new Vector3(-100 + 100 * i, -15, 0));
		Assert.Equal(new[] { 7, 7, 5 }, fiche.m_digits.Select(d => d.Value));
		Assert.Same(wrong, submit());

		StateManager.Set("clue_science_3", true);
		OpenZoomup(zoomup);
		// The digits keep 775 across zoomup openings, so with the third clue set a plain submit
		// shows the crest and the queue runs once.
		Assert.Same(fiche.m_correctImage, submit());
		Player.Run(1);
		Assert.Equal(1, Runs(fiche.m_actionQueueOnCompleted));
		Assert.Empty(Player.Exceptions);
	}

	// ---- eight queens ----

	[Fact]
	public void QueensDroppedOnAttackedTilesReturnAndEightSafeQueensComplete()
	{
		DeclareState();
		NQueensPuzzle puzzle = null;
		Player.Load(() =>
		{
			Systems(false, -200);
			puzzle = new GameObject("Queens").AddComponent<NQueensPuzzle>();
			puzzle.m_actionQueueOnCompleted = Queue();
			puzzle.m_tiles = new NQueensTile[64];
			puzzle.m_pedestals = new NQueensPedestal[8];
			puzzle.m_queens = new NQueensQueen[8];
			for (int i = 0; i < 64; i++)
			{
				// Tile i sits at column i % 8, row i / 8.
				GameObject tile = MakeBox("Tile" + i, QueenTile(i % 8, i / 8), 60);
				tile.AddComponent<MeshRenderer>();
				puzzle.m_tiles[i] = tile.AddComponent<NQueensTile>();
				puzzle.m_tiles[i].m_x = i % 8;
				puzzle.m_tiles[i].m_y = i / 8;
			}
			for (int i = 0; i < 8; i++)
			{
				puzzle.m_pedestals[i] = new GameObject("Pedestal" + i).AddComponent<NQueensPedestal>();
				// Pedestals line up at x 400 with the same 60-unit spacing as the tile rows.
				puzzle.m_pedestals[i].transform.position = new Vector3(400, -210 + 60 * i, 0);
				GameObject queen = MakeBox("Queen" + i, Vector3.zero, 40);
				Dragger(queen);
				puzzle.m_queens[i] = queen.AddComponent<NQueensQueen>();
			}
		});
		Player.Step();
		NQueensQueen[] queens = puzzle.m_queens;
		// column[y] is the column of the queen in row y; the rows minus the columns, 0, -3, -5,
		// -2, 2, -1, 5, 4, and their sums are all distinct, so no two queens share a diagonal.
		int[] column = { 0, 4, 7, 5, 2, 6, 1, 3 };
		DropQueen(queens[0], 0, 0);
		Assert.Same(puzzle.m_tiles[0], queens[0].m_currentTile);
		// Tile 9, at (1, 1), lies on the first queen's diagonal and has its renderer enabled.
		Assert.True(puzzle.m_tiles[9].renderer.enabled);

		// (1, 1) is on the first queen's diagonal: the queen goes back to the nearest free pedestal.
		DropQueen(queens[1], 1, 1);
		Assert.Null(queens[1].m_currentTile);
		Assert.Same(puzzle.m_pedestals[1], queens[1].m_currentPedestal);
		Assert.Equal((Vector2)puzzle.m_pedestals[1].transform.position, (Vector2)queens[1].transform.position);

		// Rows 1 to 7 get their queens by column, and queen 1 is taken back from its pedestal.
		for (int y = 1; y < 8; y++)
			DropQueen(queens[y], column[y], y);
		Assert.True(queens.All(q => q.m_currentTile != null));
		Player.Run(1);
		// Eight safe queens run the completion queue once and leave the puzzle inactive.
		Assert.Equal(1, Runs(puzzle.m_actionQueueOnCompleted));
		Assert.False(puzzle.Active);
		Assert.Empty(Player.Exceptions);
	}

	// ---- peg skip ----

	[Fact]
	public void PegSkipNeedsPowerRefusesBlockedPegsResetsByLeverAndCompletes()
	{
		DeclareState();
		Zoomup zoomup = null;
		PegSkipPuzzle puzzle = null;
		Player.Load(() =>
		{
			Transform root;
			Systems();
			zoomup = MakeZoomup(out root);
			puzzle = root.gameObject.AddComponent<PegSkipPuzzle>();
			puzzle.m_actionQueue = Queue();
			puzzle.m_noPowerActionQueue = Queue();
			SpriteUV off = MakeFrame("off", 32, 32), red = MakeFrame("red", 32, 32), blue = MakeFrame("blue", 32, 32);
			puzzle.m_pegs = new PegSkipPeg[9];
			for (int i = 0; i < 9; i++)
			{
				GameObject go = Part(root, "Peg" + i, new Vector3(-200 + 50 * i, 0, 0), 40, 10);
				go.AddComponent<Sprite>();
				PegSkipPeg peg = puzzle.m_pegs[i] = go.AddComponent<PegSkipPeg>();
				peg.m_index = i;
				peg.m_offSprite = off;
				peg.m_redSprite = red;
				peg.m_blueSprite = blue;
				// The goal is red on pegs 0 to 3, off on peg 4 and blue on pegs 5 to 8.
				peg.m_goalState = i < 4 ? PegState.RED : i > 4 ? PegState.BLUE : PegState.OFF;
			}
			PegSkipLever lever = Part(root, "Lever", new Vector3(0, -150, 0), 60, 10).AddComponent<PegSkipLever>();
			lever.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "pull" };
			lever.m_puzzle = puzzle;
		});
		Player.Step();
		// board spells each peg with the first letter of its state name, so "BBBBORRRR" is four
		// blue, one off and four red.
		System.Func<string> board = () => string.Concat(puzzle.m_pegs.Select(p => p.State.ToString()[0]));

		OpenZoomup(zoomup);
		// Without science_07_powerOn, opening the zoomup runs the no-power queue, leaves the
		// puzzle inactive and leaves every peg off.
		Assert.Equal(1, Runs(puzzle.m_noPowerActionQueue));
		Assert.False(puzzle.Active);
		Assert.Equal("OOOOOOOOO", board());
		zoomup.Close();
		Player.Run(0.6f);

		StateManager.Set("science_07_powerOn", true);
		OpenZoomup(zoomup);
		Player.Run(1.8f);
		Assert.True(puzzle.Active);
		// With power on, 1.8 seconds later the board starts as the mirror image of the goal.
		Assert.Equal("BBBBORRRR", board());
		// Peg 0 cannot move, so the board stays the same, while peg 3 moves into the hole at 4.
		Tap(PegAt(0));
		Assert.Equal("BBBBORRRR", board());
		Tap(PegAt(3));
		Assert.Equal("BBBOBRRRR", board());
		// Pulling the lever restores the start within 3.8 seconds.
		Tap(new Vector3(0, -150, 0));
		Player.Run(3.8f);
		Assert.Equal("BBBBORRRR", board());

		// These 24 moves swap the two colours and reach RRRROBBBB; the queue runs once and the
		// no-power queue keeps its single run.
		foreach (int i in new[] { 3, 5, 6, 4, 2, 1, 3, 5, 7, 8, 6, 4, 2, 0, 1, 3, 5, 7, 6, 4, 2, 3, 5, 4 })
			Tap(PegAt(i));
		Assert.Equal("RRRROBBBB", board());
		Player.Run(1);
		Assert.Equal(1, Runs(puzzle.m_actionQueue));
		Assert.Equal(1, Runs(puzzle.m_noPowerActionQueue));
		Assert.Empty(Player.Exceptions);
	}

	// ---- the scenes' parts ----

	/// <summary>The inventory slot showing the item (null when it shows nowhere).</summary>
	static Vector3? Slot(InventoryTests.Bar bar, InventoryItem item)
	{
		// The slot index is the position of the item's icon among the bar's icons.
		int i = System.Array.IndexOf(bar.Icons(), item.m_icon);
		return i < 0 ? (Vector3?)null : bar.Slots[i].transform.position;
	}

	/// <summary>
	/// Value throws InvalidOperationException when the item shows in no slot.
	/// </summary>
	static void DragItem(InventoryTests.Bar bar, InventoryItem item, Vector3 to) { Drag(Slot(bar, item).Value, to); }

	static JigsawPiece JigsawPiece(InventoryItem item, Vector2 goal)
	{
		// A piece starts at its goal's x, 200 below the origin.
		GameObject go = MakeBox("Piece " + item.name, new Vector3(goal.x, -200, 0), 40);
		go.AddComponent<MeshRenderer>();
		Dragger(go);
		JigsawPiece piece = go.AddComponent<JigsawPiece>();
		piece.m_item = item;
		piece.m_goalPoint = goal;
		return piece;
	}

	/// <summary>
	/// Cells are 100 apart and centred on the origin: Cell(0, 0) is (-100, -100) and Cell(2, 2) is
	/// (100, 100).
	/// </summary>
	static Vector3 Cell(int x, int y) { return new Vector3(-100 + 100 * x, -100 + 100 * y, 0); }

	/// <summary>A grid piece at a cell, turned by the given angle, firing one way (or not at all);
	/// a piece turned away reflects a beam travelling north to the east.</summary>
	static LaserGridPiece LaserPiece(int x, int y, float angle, LaserGridDirection? fires)
	{
		LaserGridPiece piece = MakeBox("Piece", Cell(x, y), 80).AddComponent<LaserGridPiece>();
		piece.gameObject.AddComponent<Sprite>();
		piece.transform.rotation = Quaternion.Euler(0, 0, angle);
		piece.m_gridX = x;
		piece.m_gridY = y;
		// Every piece in column 2 is a target.
		piece.m_isTarget = x == 2;
		piece.m_emission = fires.HasValue ? new[] { fires.Value } : new LaserGridDirection[0];
		// Only turned pieces reflect, and only a beam travelling north, which they send east.
		piece.m_reflectNorth = angle != 0 ? new[] { LaserGridDirection.East } : new LaserGridDirection[0];
		piece.m_reflectSouth = piece.m_reflectEast = piece.m_reflectWest = new LaserGridDirection[0];
		return piece;
	}

	static LaserGridLevel Level(string name, LaserGridLaser laser, params System.Func<LaserGridPiece>[] pieces)
	{
		return Player.Prefab(() =>
		{
			LaserGridLevel level = new GameObject(name).AddComponent<LaserGridLevel>();
			// At (-150, -150) with three 100-unit cells, the level spans -150 to 150 and its cell
			// centres match Cell.
			level.transform.position = new Vector3(-150, -150, 0);
			level.m_cellsX = level.m_cellsY = 3;
			level.m_cellSize = 100;
			level.m_laserPrefab = laser;
			// Each piece is created inside the prefab build and parented to the level.
			foreach (System.Func<LaserGridPiece> piece in pieces) piece().transform.parent = level.transform;
			return level.gameObject;
		}).GetComponent<LaserGridLevel>();
	}

	static MausSlider MausSlider(Transform root, float y, int goal)
	{
		GameObject go = Part(root, "Slider", new Vector3(-50, y, 0), 30, 10);
		// The zero-height clamp rect keeps the slider on its row, between x -60 and 60.
		go.AddComponent<Draggable>().m_clampTo = new Rect(-60, y, 120, 0);
		MausSlider slider = go.AddComponent<MausSlider>();
		slider.m_goalPosition = goal;
		return slider;
	}

	/// <summary>
	/// Tiles are 60 apart, from -210 to 210 on each axis.
	/// </summary>
	static Vector3 QueenTile(int x, int y) { return new Vector3(-210 + 60 * x, -210 + 60 * y, 0); }

	/// <summary>Carries the queen so that it is let go over the tile (the drag holds it 45 above the pointer).</summary>
	static void DropQueen(NQueensQueen queen, int x, int y)
	{
		Drag(queen.transform.position, QueenTile(x, y) - new Vector3(0, 45, 0));
	}

	/// <summary>
	/// Pegs are 50 apart, from x -200 to 200.
	/// </summary>
	static Vector3 PegAt(int i) { return new Vector3(-200 + 50 * i, 0, 0); }
}
