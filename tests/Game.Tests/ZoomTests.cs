using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ZoomTests : GameTest
{
	// ---- zoomup close-ups ----

	[Fact]
	public void ZoomupOpensFromItsHotspotTakesInputAndATapOutsideClosesIt()
	{
		ZoomScene s = BuildZoomup(1f);
		s.Zoomup.Open();	// as the scene's hotspot does
		Player.Run(0.24f);
		Assert.True(s.Zoomup.Transitioning);
		Assert.Null(Zoomup.Current);
		Assert.InRange(s.Zoomup.camera.pixelRect.width, 100f, 700f);

		Player.Run(0.3f);
		Assert.Same(s.Zoomup, Zoomup.Current);
		Assert.Equal("128 96 768 576", Text(s.Zoomup.camera.pixelRect));
		Assert.True(s.Zoomup.camera.enabled && s.Frame.enabled);
		Assert.Equal(new[] { 9, 8 }, new[] { s.Root.layer, s.Lever.gameObject.layer });
		Assert.Equal(new[] { "OnZoomupBeganOpening", "OnZoomupFinishedOpening" }, s.Messages.Got);

		Tap(s.Lever.transform.position);
		Assert.Equal(2, s.Lever.Got.Count);
		Tap(s.Hotspot.transform.position);	// outside the panel: the blocker takes it
		Assert.Empty(s.Hotspot.Got);
		Player.Run(0.6f);
		Assert.Null(Zoomup.Current);
		Assert.Equal("212 584 2 2", Text(s.Zoomup.camera.pixelRect));
		Assert.False(s.Zoomup.camera.enabled || s.Frame.enabled);
		Assert.Equal(new[] { 11, 10, 2 }, new[] { s.Root.layer, s.Lever.gameObject.layer, s.Blocker.layer });
		Assert.Equal("OnZoomupFinishedClosing", s.Messages.Got[2]);

		Tap(s.Hotspot.transform.position);
		Assert.Equal(2, s.Hotspot.Got.Count);
	}

	[Fact]
	public void WhileOpeningTapsAreSwallowedWithoutClosingAndTheScaleShrinksThePanel()
	{
		ZoomScene s = BuildZoomup(0.5f);
		Assert.Equal(0.5f, s.Root.transform.localScale.x);
		s.Zoomup.Open();
		Tap(s.Hotspot.transform.position);
		Tap(s.Lever.transform.position);
		Player.Run(0.5f);
		Assert.Empty(s.Hotspot.Got);
		Assert.Empty(s.Lever.Got);
		Assert.Same(s.Zoomup, Zoomup.Current);
		Assert.Equal("320 240 384 288", Text(s.Zoomup.camera.pixelRect));
	}

	// ---- pinch-zoom and pan ----

	[Fact]
	public void TwoFingersZoomOneFingerPansAndATapIsReplayedToWhatLiesBeneath()
	{
		PinchScene s = BuildPinch();
		Pinch(new Vector2(-50, 0), new Vector2(50, 0), new Vector2(-75, 0), new Vector2(75, 0));
		Assert.Equal(1.5f, s.Target.localScale.x, 3);
		Swipe(Vector2.zero, new Vector2(100, 0));
		Assert.Equal(100f, s.Target.position.x, 1);
		Assert.Empty(s.Item.Got);

		Tap(new Vector3(175, 60, 0));	// the item at (50, 40) under the zoomed, panned target
		Assert.Equal(new[] { "down (175.0, 60.0)" }, s.Item.Got);
	}

	[Fact]
	public void PastTheLimitsTheViewEasesBackAndZoomOutReturnsHome()
	{
		PinchScene s = BuildPinch();
		s.Pinch.m_panOverdrive = 40;
		Pinch(new Vector2(-50, 0), new Vector2(50, 0), new Vector2(-150, 0), new Vector2(150, 0));
		Assert.Equal(2.64f, s.Target.localScale.x, 3);	// 3 while pinching, one eased frame toward 2.4
		Player.Step(30);
		Assert.Equal(2.4f, s.Target.localScale.x, 3);

		Player.Touches(Finger(0, new Vector2(-200, 0), TouchPhase.Began));
		Player.Touches(Finger(0, new Vector2(400, 0), TouchPhase.Moved));
		Player.Step(2);
		Assert.Equal(600f, s.Target.position.x, 1);	// window 400 * 1.4 plus the overdrive
		Player.Touches(Finger(0, new Vector2(400, 0), TouchPhase.Ended));
		Player.Step(2);
		Assert.Equal(560f, s.Target.position.x, 1);
		Assert.Empty(s.Item.Got);	// a drag is not replayed as a tap

		PinchZoom.m_instance.ZoomOut();
		Player.Step(30);
		Assert.Equal(1f, s.Target.localScale.x, 3);
		Assert.Equal(0f, s.Target.position.x, 1);
	}

	[Fact]
	public void OnALargeScreenPinchZoomLeavesTapsToTheScene()
	{
		PinchScene s = BuildPinch(1024, 768);
		Tap(new Vector3(50, 40, 0));
		Assert.Equal(new[] { "down (50.0, 40.0)", "up (50.0, 40.0)" }, s.Item.Got);
	}

	// ---- completion fanfare, fullscreen fades, tip icons ----

	[Fact]
	public void FanfareShowsItsEffectFadesDarkenTheScreenAndTipIconsFade()
	{
		FullscreenFader fader = null;
		Player.Load(() =>
		{
			fader = new GameObject("Fader").AddComponent<FullscreenFader>();
			fader.renderer.material.color = new Color(0, 0, 0, 0);
			CompletionFanfare fanfare = new GameObject("Fanfare").AddComponent<CompletionFanfare>();
			fanfare.m_soundEffect = new AudioClip("fanfare", 2f);
			fanfare.m_visualEffect = Player.Prefab(() =>
			{
				GameObject fx = new GameObject("Sparkles", typeof(Animation));
				fx.animation.clip = new AnimationClip { length = 1.5f };
				return fx;
			});
			InteractTipManager tips = new GameObject("Tips").AddComponent<InteractTipManager>();
			tips.m_interactIconPrefabs = Array.ConvertAll((InteractionType[])Enum.GetValues(typeof(InteractionType)),
				t => Player.Prefab(() => new GameObject(t.ToString(), typeof(MeshRenderer), typeof(InteractIcon))));
		});
		Player.Step();

		FullscreenFader.FadeToBlack();
		Player.Run(0.25f);
		Assert.InRange(fader.renderer.material.color.a, 0.1f, 0.9f);
		Player.Run(0.3f);
		Assert.Equal(new Color(0, 0, 0, 1), fader.renderer.material.color);
		FullscreenFader.FadeFromBlack();
		Player.Run(0.5f);
		Assert.Equal(0f, fader.renderer.material.color.a);

		CompletionFanfare.Go();
		Player.Run(1.4f);
		Assert.NotNull(GameObject.Find("Sparkles(Clone)"));
		Assert.Contains(GameObject.Find("AudioManager").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "fanfare");
		Player.Run(0.2f);
		Assert.Null(GameObject.Find("Sparkles(Clone)"));

		GameObject icon = InteractTipManager.SpawnIcon(InteractionType.Inspect);
		Assert.Equal("Inspect(Clone)", icon.name);
		Player.Step();
		Assert.Equal(0f, icon.renderer.material.color.a);
		icon.GetComponent<InteractIcon>().Show();
		Player.Run(0.2f);
		Assert.Equal(0.35f, icon.renderer.material.color.a, 3);
		icon.GetComponent<InteractIcon>().Hide();
		Player.Run(0.5f);
		Assert.Equal(0f, icon.renderer.material.color.a, 3);
	}

	[Fact]
	public void FaderWithoutAnInstanceSaysSoAndFadingFromWhiteTakesASecond()
	{
		Assert.Null(FullscreenFader.FadeToBlack());
		Assert.Contains("Error: FullscreenFader has no instance.", Player.Log);

		FullscreenFader fader = new GameObject("Fader").AddComponent<FullscreenFader>();
		fader.renderer.material.color = Color.white;
		FullscreenFader.FadeFromWhite();
		Player.Run(0.6f);
		Assert.InRange(fader.renderer.material.color.a, 0.1f, 0.9f);
		Player.Run(0.5f);
		Assert.Equal(new Color(1, 1, 1, 0), fader.renderer.material.color);
	}

	// ---- meta state ----

	[Fact]
	public void MetaStateChangeReachesThePuzzleAndItsPieces()
	{
		DeclareState("bool hex_wrecked", "bool hex_solved");
		HexCircuitPuzzle puzzle = null;
		HexCircuitPuzzlePiece slot = null;
		Player.Load(() =>
		{
			GameObject board = new GameObject("HexCircuit");
			board.AddComponent<MetaState>().m_stateVars = new[] { "hex_wrecked" };
			puzzle = board.AddComponent<HexCircuitPuzzle>();
			puzzle.m_stateVar = "hex_solved";
			HexCircuitPuzzlePiece goal = new GameObject("Goal").AddComponent<HexCircuitPuzzlePiece>();
			goal.m_isGoal = goal.m_fixed = true;
			slot = new GameObject("Slot3").AddComponent<HexCircuitPuzzlePiece>();
			slot.gameObject.AddComponent<MetaState>().m_stateVars = new[] { "gdsouth_15_fixed3" };
			slot.m_gridX = 1;
			puzzle.m_pieces = new[] { goal, slot };
		});
		Player.Step();
		Assert.False(puzzle.Active);
		Assert.True(slot.Broken);
		Assert.Equal(2, slot.gameObject.layer);

		StateManager.Set("hex_wrecked", true);
		StateManager.Set("gdsouth_15_fixed3", true);
		Player.Step();
		Assert.True(puzzle.Active);
		Assert.False(slot.Broken);
		Assert.Equal(0, slot.gameObject.layer);

		StateManager.Set("hex_wrecked", false);
		Player.Step();
		Assert.False(puzzle.Active);
	}

	[Fact]
	public void MetaStateIsTheHighestSetVariableAndIsSentOnlyWhenItChanges()
	{
		DeclareState("bool meta_a", "bool meta_b");
		MessageLog log = null;
		Player.Load(() =>
		{
			GameObject go = new GameObject("Thing");
			go.AddComponent<MetaState>().m_stateVars = new[] { "meta_a", "meta_b" };
			log = go.AddComponent<MessageLog>();
		});
		Player.Step();
		Assert.Equal(MetaState.MetaStatus.MS_INACTIVE, log.GetComponent<MetaState>().State);
		StateManager.Set("meta_b", true);
		StateManager.Set("meta_a", true);
		StateManager.Set("meta_b", false);
		StateManager.Set("meta_b", false);
		Assert.Equal(new[] { "OnMetaStateChange 0", "OnMetaStateChange 2", "OnMetaStateChange 1" }, log.Got);
	}

	// ---- helpers ----

	class ZoomScene
	{
		public Zoomup Zoomup;
		public GameObject Root, Blocker;
		public MeshRenderer Frame;
		public InputRecorder Hotspot, Lever;
		public MessageLog Messages;
	}

	/// <summary>A scene with a hotspot and a close-up whose panel holds a lever. The camera stands
	/// back past the depths the code uses (-2000 for the blocker, -2990 for PinchZoom's collider).</summary>
	static ZoomScene BuildZoomup(float scale)
	{
		ZoomScene s = new ZoomScene();
		Player.Load(() =>
		{
			MakeCamera().transform.position = new Vector3(0, 0, -3000);
			new GameObject("Input", typeof(HybridInput));
			s.Hotspot = MakeBox("Hotspot", new Vector3(-300, 200, 0), 40).AddComponent<InputRecorder>();
			Transform root;
			s.Zoomup = MakeZoomup(out root);
			s.Zoomup.m_origin = s.Hotspot.transform;
			s.Zoomup.m_scalingFactor = scale;
			s.Root = root.gameObject;
			s.Blocker = s.Zoomup.m_blocker;
			s.Frame = s.Zoomup.m_frame;
			s.Messages = s.Root.AddComponent<MessageLog>();
			s.Lever = Part(root, "Lever", new Vector3(0, 0, -1100), 40, 8).AddComponent<InputRecorder>();
		});
		Player.Step();
		return s;
	}

	class PinchScene
	{
		public PinchZoom Pinch;
		public Transform Target;
		public InputRecorder Item;
	}

	/// <summary>A hidden-object scene under a pinch-zoom catcher, on a phone-sized screen by default.</summary>
	static PinchScene BuildPinch(int width = 480, int height = 320)
	{
		UnityEngine.Screen.width = width;
		UnityEngine.Screen.height = height;
		PinchScene s = new PinchScene();
		Player.Load(() =>
		{
			Camera cam = MakeCamera();
			cam.transform.position = new Vector3(0, 0, -3000);
			cam.orthographicSize = 300;
			new GameObject("Input", typeof(HybridInput));
			s.Target = new GameObject("Scene").transform;
			s.Item = MakeBox("Item", new Vector3(50, 40, 0), 20).AddComponent<InputRecorder>();
			s.Item.transform.parent = s.Target;
			s.Pinch = MakeBox("PinchZoom", new Vector3(0, 0, -100), 1).AddComponent<PinchZoom>();
			s.Pinch.GetComponent<BoxCollider>().size = new Vector3(900, 600, 1);
			s.Pinch.m_target = s.Target;
		});
		Player.Step();
		return s;
	}

	static Touch Finger(int finger, Vector2 world, TouchPhase phase)
	{
		return new Touch(finger, ScreenOf(world), phase);
	}

	static void Pinch(Vector2 a0, Vector2 b0, Vector2 a1, Vector2 b1)
	{
		Player.Touches(Finger(0, a0, TouchPhase.Began));
		Player.Touches(Finger(0, a0, TouchPhase.Stationary), Finger(1, b0, TouchPhase.Began));
		Player.Touches(Finger(0, a1, TouchPhase.Moved), Finger(1, b1, TouchPhase.Moved));
		Player.Touches(Finger(0, a1, TouchPhase.Ended), Finger(1, b1, TouchPhase.Ended));
		Player.Step(5);
	}

	static void Swipe(Vector2 from, Vector2 to)
	{
		Player.Touches(Finger(0, from, TouchPhase.Began));
		Player.Touches(Finger(0, to, TouchPhase.Moved));
		Player.Touches(Finger(0, to, TouchPhase.Ended));
		Player.Step(4);
	}

	static string Text(Rect r)
	{
		return string.Format("{0:0} {1:0} {2:0} {3:0}", r.x, r.y, r.width, r.height);
	}
}

/// <summary>Records the zoomup and meta-state messages its object hears.</summary>
public class MessageLog : MonoBehaviour
{
	public List<string> Got = new List<string>();
	void OnZoomupBeganOpening() { Got.Add("OnZoomupBeganOpening"); }
	void OnZoomupFinishedOpening() { Got.Add("OnZoomupFinishedOpening"); }
	void OnZoomupFinishedClosing() { Got.Add("OnZoomupFinishedClosing"); }
	void OnMetaStateChange() { Got.Add("OnMetaStateChange " + GetComponent<MetaState>().State); }
}
