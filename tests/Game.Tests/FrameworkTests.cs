/*
 * Exercises the input framework on hand-built scenes: dragging, 3D buttons, the back button, the
 * first responder's queue launches, skipping, and nested skippable lockouts. MakeScene sets up the
 * camera, the input object, a full-screen lockout collider and the scene loader. MakeQueue makes
 * queues whose WaitAction writes "start", "end" and "skip" lines into the shared m_log, and the
 * tests check the order of those lines. Taps and drags go through GameTest's helpers, which turn
 * world points into screen points and step the frames the input needs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
	/// <summary>
	/// Shared by every WaitAction this fixture makes, so it holds the run order across all of a
	/// test's queues.
	/// </summary>
	readonly List<string> m_log = new List<string>();

	[Fact]
	public void DraggedObjectFollowsThePointerAndButtonsPressWhileTheGuiIsInteractive()
	{
		Draggable piece = null;
		GuiMessageRecorder pieceGot = null, buttonGot = null;
		GameObject button = null;
		Player.Load(() =>
		{
			MakeScene();
			piece = Dragger(MakeBox("Piece", new Vector3(-100, 0, 0), 40));
			pieceGot = piece.gameObject.AddComponent<GuiMessageRecorder>();
			button = MakeBox("Button", new Vector3(200, 0, 0), 40);
			button.AddComponent<MeshRenderer>();
			button.AddComponent<Button3D>();
			buttonGot = button.AddComponent<GuiMessageRecorder>();
		});
		Player.Step();
		Drag(new Vector3(-110, 0, 0), new Vector3(90, 100, 0));
		// the grab point is kept, and the object rides 45 units above the finger
		Assert.Equal(new Vector3(100, 145, 0), piece.transform.position);
		Assert.Equal(new[] { "OnDragEnded" }, pieceGot.Got);

		Tap(button.transform.position);
		Assert.Equal(new[] { "OnButtonPressed" }, buttonGot.Got);

		// With the GUI not interactive the press is dropped, and the button moves to the
		// non-interactive layer.
		GameGUIManager.Interactive = false;
		Tap(button.transform.position);
		Assert.Single(buttonGot.Got);
		Assert.Equal(Layer.NON_INTERACTIVE, button.layer);
		GameGUIManager.Visible = false;
		Player.Step();
		// Hiding the GUI turns the renderer off only after a frame.
		Assert.False(button.renderer.enabled);

		GameGUIManager.Interactive = true;
		Player.Step();
		Tap(button.transform.position);
		// Turning interactivity back on restores both the press and the renderer.
		Assert.Equal(2, buttonGot.Got.Count);
		Assert.True(button.renderer.enabled);
	}

	[Fact]
	public void DragIsClampedAndWithoutTheGrabOffsetTheObjectJumpsToThePointer()
	{
		Draggable piece = null;
		Player.Load(() =>
		{
			MakeScene();
			piece = MakeBox("Piece", Vector3.zero, 40).AddComponent<Draggable>();
			piece.m_clampTo = new Rect(-100, -100, 200, 200);
			piece.m_keepInitialOffset = false;
			piece.m_touchScreenOffset = new Vector2(5, 0);
		});
		Player.Step();
		Drag(new Vector3(10, 10, 0), new Vector3(-20, 20, 0));
		// With no grab offset, the piece goes to the pointer plus the touch offset (5, 0) and the
		// 45-unit lift: (-20 + 5, 20 + 45) = (-15, 65).
		Assert.Equal(new Vector3(-15, 65, 0), piece.transform.position);
		Drag(new Vector3(-15, 65, 0), new Vector3(300, -300, 0));
		// The clamp rect spans -100 to 100 on both axes, so (300, -300) lands at (100, -100).
		Assert.Equal(new Vector3(100, -100, 0), piece.transform.position);
	}

	[Fact]
	public void BackButtonShowsForTheNodesBackHotspotAndForwardsInputToIt()
	{
		DeclareState();
		BackButton back = null;
		InputRecorder hotspot = null;
		Player.RegisterScene("hall", () =>
		{
			MakeScene();
			hotspot = MakeBox("Exit", new Vector3(0, 300, 0), 50).AddComponent<InputRecorder>();
			// Only the hall's node names a back hotspot.
			TitleNode(true).m_backHotspot = hotspot.collider;
		});
		Player.Load(() =>
		{
			MakeScene();
			GameObject b = MakeBox("Back", new Vector3(-400, -300, 0), 60);
			b.AddComponent<Sprite>().m_spriteUV = MakeFrame("back", 60, 60);
			back = b.AddComponent<BackButton>();
			b.AddComponent<DontDestroyOnLoad>();
			TitleNode(true);
		});
		Player.Run(1f);
		// With no back hotspot in the first scene, the button's mesh is empty, and a tap on it
		// must do nothing.
		Assert.Equal(0, Triangles(back));
		Tap(back.transform.position);

		Application.LoadLevel("hall");
		Player.Run(1f);
		// Six triangle indices make the button's quad, which the hotspot in the hall brings back.
		Assert.Equal(6, Triangles(back));
		Assert.True(back.renderer.enabled);
		Tap(back.transform.position);
		// The hotspot receives the tap's own point, the button's position, as a down followed by
		// an up.
		Assert.Equal(new[] { "down (-400.0, -300.0)", "up (-400.0, -300.0)" }, hotspot.Got);
		Assert.Empty(Player.Exceptions);

		GameGUIManager.Interactive = false;
		Player.Step();
		Assert.False(back.renderer.enabled);
	}

	[Fact]
	public void FirstResponderRunsItsReadyQueueInOrderHoldingTheLockoutUntilTheOrbReturn()
	{
		DeclareState("bool intro_seen");
		// The saved location names the scene that the orb return loads.
		StateManager.Set("orb_savedLocation", "vault");
		Player.RegisterScene("vault", () => { MakeScene(); TitleNode(false); });
		InputRecorder target = null;
		Camera camera = null;
		Player.Load(() =>
		{
			camera = MakeScene();
			Shaker shaker = new GameObject("Shaker").AddComponent<Shaker>();
			shaker.m_noSound = true;
			shaker.m_debrisPerSecond = 0;
			target = MakeBox("Target", new Vector3(100, 0, 0), 40).AddComponent<InputRecorder>();
			ActionQueue intro = MakeQueue("Intro", 9f);
			ActionQueue orb = MakeQueue("Orb", 0.5f);
			orb.gameObject.AddComponent<CinematicShakeAction>();
			orb.gameObject.AddComponent<OrbReturnAction>();
			OnStateLauncher launcher = new GameObject("Responder").AddComponent<OnStateLauncher>();
			// The intro is left out because its false-var intro_seen is set; the orb queue has no
			// conditions.
			launcher.m_launches = new[] { Launch(intro, new string[0], new[] { "intro_seen" }), Launch(orb, new string[0], new string[0]) };
			StateManager.Set("intro_seen", true);
			TitleNode(false).m_firstResponder = launcher;
		});
		Player.Step();
		Assert.Equal(new[] { "start Orb" }, m_log);
		// The first responder's queue takes the lockout, so the tap on the target below goes
		// unrecorded.
		Assert.True(SkippableLockout.Active());
		Tap(target.transform.position);
		Assert.Empty(target.Got);

		Player.Run(0.5f);
		Assert.Equal(new[] { "start Orb", "end Orb" }, m_log);
		// The cinematic shake has moved the camera off its z = -10 home.
		Assert.NotEqual(new Vector3(0, 0, -10), camera.transform.position);
		// the orb return leaves the queue's lockout; the scene loader holds its own until the load
		Assert.True(SkippableLockout.Active());
		Player.Run(0.6f);
		// 1.1 s after the start, the vault scene has loaded and the loader's lockout has gone with
		// it.
		Assert.Equal("vault", Application.loadedLevelName);
		Assert.False(SkippableLockout.Active());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void QueueStartsOnlyWhenItsStateHoldsAndOnlyCriticalQueuesLock()
	{
		DeclareState("bool door_open");
		OnStateLauncher launcher = null;
		ActionQueue queue = null;
		Player.Load(() =>
		{
			MakeScene();
			queue = MakeQueue("Door", 1f);
			launcher = new GameObject("Responder").AddComponent<OnStateLauncher>();
			launcher.m_launches = new[] { Launch(queue, new[] { "door_open" }, new string[0]) };
			TitleNode(false).m_firstResponder = launcher;
		});
		Player.Step();
		// The queue is not ready until door_open is true, so nothing runs.
		Assert.Null(launcher.ReadyActionQueue);
		Assert.Empty(m_log);

		StateManager.Set("door_open", true);
		// Readiness follows the variable at once, with no frame needed.
		Assert.Same(queue, launcher.ReadyActionQueue);
		Assert.False(queue.RequiresCritical);
		launcher.Prompt(false);
		Player.Step();
		// A non-critical prompt runs the queue without a lockout, but it still counts as
		// skippable.
		Assert.False(SkippableLockout.Active());
		Assert.Equal(1, SkipManager.SkippableCount);

		// starting it again begins from the first action, now critical
		Player.Run(0.5f);
		launcher.Prompt(true);
		Assert.True(SkippableLockout.Active());
		Player.Run(0.9f);
		// The restart at 0.5 s logs a second start; the first run would have ended at 1 s, but no
		// end appears by 1.4 s.
		Assert.Equal(new[] { "start Door", "start Door" }, m_log);
		Player.Run(0.2f);
		// The restarted run ends 1 s after the restart, and it releases both the lockout and the
		// skippable count.
		Assert.Equal(new[] { "start Door", "start Door", "end Door" }, m_log);
		Assert.False(SkippableLockout.Active());
		Assert.Equal(0, SkipManager.SkippableCount);
	}

	[Fact]
	public void SkipButtonShowsWhileAQueueRunsAndSkipsItWhileNestedLockoutsBlockInput()
	{
		DeclareState("bool got_key");
		InputRecorder target = null;
		LockoutIndicator indicator = null;
		SkipButton skip = null;
		ActionQueue queue = null;
		Player.Load(() =>
		{
			MakeScene();
			target = MakeBox("Target", new Vector3(100, 0, 0), 40).AddComponent<InputRecorder>();
			indicator = new GameObject("Indicator", typeof(MeshRenderer)).AddComponent<LockoutIndicator>();
			indicator.renderer.enabled = false;
			GameObject s = MakeBox("Skip", new Vector3(400, -300, -8), 60);
			s.AddComponent<Sprite>();
			skip = s.AddComponent<SkipButton>();
			skip.m_spriteUV = MakeFrame("skip", 60, 60);
			skip.m_fadeTime = 0.2f;
			queue = MakeQueue("Cutscene", 5f);
			queue.gameObject.AddComponent<GetItemAction>().m_stateVar = "got_key";
		});
		Player.Step();
		// The skip button only takes input while something is skippable.
		Assert.Equal(Layer.NON_INTERACTIVE, skip.gameObject.layer);

		queue.StartActionQueue();
		Player.Run(0.5f);
		Assert.Equal(Layer.DEFAULT, skip.gameObject.layer);
		// While the queue runs, the button is drawn (six triangle indices), the indicator shows,
		// the cursor is hidden, and taps on the scene are blocked.
		Assert.Equal(6, Triangles(skip));
		Assert.True(indicator.renderer.enabled);
		Assert.False(UnityEngine.Screen.showCursor);
		Tap(target.transform.position);
		Assert.Empty(target.Got);

		Tap(skip.transform.position);
		Assert.Equal(new[] { "start Cutscene", "skip Cutscene" }, m_log);
		// Skipping still sets got_key, the variable named by the queue's GetItemAction.
		Assert.True(StateManager.GetBool("got_key"));
		Assert.False(SkippableLockout.Active());
		Assert.False(indicator.renderer.enabled);
		Assert.Equal(Layer.NON_INTERACTIVE, skip.gameObject.layer);
		Player.Run(5f);
		// After the skip, the wait's end is never logged, even 5 s later.
		Assert.Equal(2, m_log.Count);
		Tap(target.transform.position);
		// The tap now records both its down and its up.
		Assert.Equal(2, target.Got.Count);

		// lockouts nest: input comes back with the last one's end
		SkippableLockout.Add();
		SkippableLockout.Add();
		SkippableLockout.Subtract();
		Tap(target.transform.position);
		Assert.Equal(2, target.Got.Count);
		Assert.True(indicator.renderer.enabled);
		SkippableLockout.Subtract();
		Tap(target.transform.position);
		// Only the last Subtract frees input, and this tap adds its down and up.
		Assert.Equal(4, target.Got.Count);
		Assert.True(UnityEngine.Screen.showCursor);
	}

	[Fact]
	public void LogoSkipperSkipsItsQueueOnTheFirstReleaseOnly()
	{
		ActionQueue queue = null;
		GameObject logo = null;
		Player.Load(() =>
		{
			MakeScene();
			queue = MakeQueue("Logo", 3f);
			logo = MakeBox("Logo", Vector3.zero, 200);
			logo.AddComponent<LogoSkipper>().m_actionQueue = queue;
		});
		Player.Step();
		queue.StartActionQueue();
		Tap(Vector3.zero);
		// The first release skips the running logo queue.
		Assert.Equal(new[] { "start Logo", "skip Logo" }, m_log);
		queue.StartActionQueue();
		Tap(Vector3.zero);
		Player.Run(3f);
		// The second run is not skipped and ends after its 3 s.
		Assert.Equal(new[] { "start Logo", "skip Logo", "start Logo", "end Logo" }, m_log);
	}

	/// <summary>Camera, input and the skippable lockout: a screen-wide collider in front of the scene,
	/// out of input until a lockout starts.</summary>
	static Camera MakeScene()
	{
		Camera camera = MakeCamera();
		new GameObject("Input", typeof(HybridInput));
		// At z = -5 the lockout box sits between the camera at z = -10 and scene objects at z = 0,
		// and its 2000-unit size covers the screen.
		GameObject lockout = MakeBox("Lockout", new Vector3(0, 0, -5), 2000);
		lockout.layer = Layer.NON_INTERACTIVE;
		lockout.AddComponent<SkippableLockout>();
		// The orb return's scene load in the first-responder test relies on this loader and fader.
		new GameObject("SceneLoader", typeof(SceneLoader), typeof(FullscreenFader));
		return camera;
	}

	ActionQueue MakeQueue(string name, float seconds)
	{
		GameObject go = new GameObject(name);
		WaitAction wait = go.AddComponent<WaitAction>();
		wait.m_seconds = seconds;
		wait.m_log = m_log;
		return go.AddComponent<ActionQueue>();
	}

	/// <summary>
	/// A launch is ready only when every var in trueVars is set and every var in falseVars is
	/// clear.
	/// </summary>
	static OnStateLauncher.Launch Launch(ActionQueue queue, string[] trueVars, string[] falseVars)
	{
		return new OnStateLauncher.Launch { m_actionQueue = queue, m_trueVars = trueVars, m_falseVars = falseVars };
	}

	/// <summary>
	/// The count of triangle indices: 0 for an empty sprite mesh, 6 for a drawn quad.
	/// </summary>
	static int Triangles(Component sprite)
	{
		return sprite.GetComponent<MeshFilter>().mesh.triangles.Length;
	}
}

/// <summary>Records the messages the game sends to its object.</summary>
public class GuiMessageRecorder : MonoBehaviour
{
	/// <summary>
	/// The names of the messages received, in the order they arrived.
	/// </summary>
	public List<string> Got = new List<string>();
	void OnDragEnded() { Got.Add("OnDragEnded"); }
	void OnButtonPressed() { Got.Add("OnButtonPressed"); }
}

/// <summary>An action that takes the given time, noting its start, end and skip by its object's name.</summary>
public class WaitAction : Action
{
	public float m_seconds;
	public List<string> m_log;
	public override string ActionName { get { return "Wait"; } }
	/// <summary>
	/// Logs the start, waits the given seconds, then logs the end; a skip logs "skip" instead, and
	/// the tests expect no end after it.
	/// </summary>
	protected override IEnumerator _StartAction()
	{
		m_log.Add("start " + name);
		yield return new WaitForSeconds(m_seconds);
		m_log.Add("end " + name);
	}
	public override void Skip() { m_log.Add("skip " + name); }
}
