using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>An action that counts its runs: the end of a completion queue.</summary>
public class CountedAction : Action
{
	public int Runs;
	public override string ActionName { get { return "counted"; } }
	protected override IEnumerator _StartAction() { Runs++; yield break; }
}

/// <summary>
/// Base of the tests: each test starts as a fresh run of the game, on a fresh engine, with its own
/// data folder, and builds the objects it needs as the game's scene would.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		Player.Reset();
		ResetStatics(typeof(Node).Assembly);
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable(Paths.DataPathVariable, DataPath);
	}

	public virtual void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}

	/// <summary>The game's statics as a new process has them.</summary>
	static void ResetStatics(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer == null) continue;
			// Reflection's Invoke does not run a type initializer again; a call to it in IL does.
			System.Reflection.Emit.DynamicMethod rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
			System.Reflection.Emit.ILGenerator il = rerun.GetILGenerator();
			il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
			il.Emit(System.Reflection.Emit.OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	/// <summary>An orthographic camera looking down +z from z = -10, 384 world units half-height,
	/// so one world unit is one pixel and the screen's centre is the world's origin.</summary>
	protected static Camera MakeCamera()
	{
		GameObject go = new GameObject("Main Camera", typeof(Camera));
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = go.GetComponent<Camera>();
		cam.orthographicSize = UnityEngine.Screen.height / 2f;
		return cam;
	}

	/// <summary>A clickable object: a box collider of the given size at a world position.</summary>
	protected static GameObject MakeBox(string name, Vector3 position, float size)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = position;
		go.GetComponent<BoxCollider>().size = new Vector3(size, size, 1);
		return go;
	}

	/// <summary>The screen point over a world position (with the camera from MakeCamera).</summary>
	protected static Vector2 ScreenOf(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	/// <summary>A click on screen: down in one frame, up in the next.</summary>
	protected static void Tap(Vector3 world)
	{
		Player.Tap(ScreenOf(world));
		Player.Step(2);
	}

	/// <summary>A GUI button pressed, then a second of frames (the menu's transition).</summary>
	protected static void Click(string text)
	{
		Player.Click(text);
		Player.Run(1);
	}

	/// <summary>The audio manager's sources (none before it is made).</summary>
	protected static AudioSource[] Sources()
	{
		GameObject manager = GameObject.Find("AudioManager");
		return manager ? manager.GetComponents<AudioSource>() : new AudioSource[0];
	}

	/// <summary>The first source playing the clip, or null.</summary>
	protected static AudioSource Playing(AudioClip clip)
	{
		return Array.Find(Sources(), s => s.clip == clip && s.isPlaying);
	}

	/// <summary>A drag from one world position to another over a few frames.</summary>
	protected static void Drag(Vector3 from, Vector3 to)
	{
		Player.MouseDown(ScreenOf(from));
		for (int i = 1; i <= 4; i++) Player.MouseMove(ScreenOf(Vector3.Lerp(from, to, i / 4f)));
		Player.MouseUp();
		Player.Step(6);
	}

	/// <summary>A shipped text asset (under src/Assets/TextAssets).</summary>
	protected static TextAsset Shipped(string fileName)
	{
		return FirstScene.Shipped(fileName);
	}

	/// <summary>Declares the shipped state variables and the given extra lines ("bool name", "int name 3").</summary>
	protected static void DeclareState(params string[] extra)
	{
		StateManager.LoadStateVariables(new TextAsset("vars", Shipped("StateVariables.txt").text + "\n" + string.Join("\n", extra)));
	}

	/// <summary>The scene's localisation object (keys echo back in Development mode).</summary>
	protected static LocalText MakeLocalText(LocalizationMode mode)
	{
		LocalText text = new GameObject("LocalText").AddComponent<LocalText>();
		text.m_mode = mode;
		text.m_keysFile = new TextAsset("keys", "");
		return text;
	}

	/// <summary>The subtitles of the game-init objects, with the given speakers, a backing and a 0.1 s transition.</summary>
	protected static Subtitles MakeSubtitles(params SubtitleCharacter[] characters)
	{
		Subtitles subtitles = new GameObject("Subtitles").AddComponent<Subtitles>();
		subtitles.m_characters = characters;
		subtitles.m_subtitleBacking = new GameObject("Backing", typeof(MeshRenderer));
		subtitles.guiskin = ScriptableObject.CreateInstance<GUISkin>();
		subtitles.m_styleInSkin = "label";
		subtitles.m_subtitleTransitionTime = 0.1f;
		return subtitles;
	}

	/// <summary>A sprite frame of the given pixel size on an atlas with a material for each blend mode.</summary>
	protected static SpriteUV MakeFrame(string name, float width, float height)
	{
		Atlas atlas = ScriptableObject.CreateInstance<Atlas>();
		atlas.texture = new Texture2D(256, 256);
		atlas.materials = new[] { new Material(), new Material(), new Material(), new Material() };
		SpriteUV frame = ScriptableObject.CreateInstance<SpriteUV>();
		frame.name = name;
		frame.atlas = atlas;
		frame.uvRect = new Rect(0, 0, width / 256f, height / 256f);
		frame.size = new Vector2(width, height);
		return frame;
	}

	/// <summary>Camera (at the given depth), input, lockout, fanfare, scene loader and fader: what the init prefabs give (kept across loads if asked).</summary>
	protected static void Systems(bool keep = false, float cameraZ = -10)
	{
		Camera camera = MakeCamera();
		camera.transform.position = new Vector3(0, 0, cameraZ);
		GameObject[] all = { camera.gameObject, new GameObject("Input", typeof(HybridInput)),
			new GameObject("SkippableLockout", typeof(SkippableLockout)), new GameObject("Fanfare", typeof(CompletionFanfare)),
			new GameObject("SceneLoader", typeof(SceneLoader)), new GameObject("Fader", typeof(MeshRenderer), typeof(FullscreenFader)) };
		if (keep) foreach (GameObject go in all) UnityEngine.Object.DontDestroyOnLoad(go);
	}

	/// <summary>A closed zoomup (its origin at the given point) whose root holds the puzzle's parts.</summary>
	protected static Zoomup MakeZoomup(out Transform root, Vector3 origin = default)
	{
		Zoomup zoomup = new GameObject("Zoomup", typeof(Camera)).AddComponent<Zoomup>();
		zoomup.m_origin = new GameObject("Origin").transform;
		zoomup.m_origin.position = origin;
		zoomup.m_root = root = new GameObject("Root").transform;
		zoomup.m_blocker = MakeBox("Blocker", new Vector3(0, 0, -1000), 2000);
		zoomup.m_blocker.AddComponent<ZoomupBlocker>();
		zoomup.m_frame = new GameObject("Frame").AddComponent<MeshRenderer>();
		return zoomup;
	}

	/// <summary>Opened as the hotspot's action does, to the end of its animation.</summary>
	protected static void OpenZoomup(Zoomup zoomup)
	{
		zoomup.Open();
		Player.Run(zoomup.m_zoomTime + 0.1f);
		Assert.Same(zoomup, Zoomup.Current);
	}

	/// <summary>A box of the given size (a bare object at size 0) under a parent, at a point in it, on a layer
	/// (10: in a zoomup, interactive once it opens).</summary>
	protected static GameObject Part(Transform parent, string name, Vector3 local, float size, int layer = 0)
	{
		GameObject go = size > 0 ? MakeBox(name, Vector3.zero, size) : new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = local;
		go.layer = layer;
		return go;
	}

	/// <summary>A named child of the parent holding a new T (its transform, for Transform).</summary>
	protected static T Child<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	/// <summary>A popup display (a summary's with its continue text) over the screen: text, backdrop, continue and sparkles.</summary>
	protected static T MakePopup<T>() where T : PopupMessageDisplay
	{
		GameObject go = MakeBox("Popup", new Vector3(0, 0, -8), 2000);
		T popup = go.AddComponent<T>();
		popup.text = Child<OnGUITextImage>("Text", go);
		popup.m_backdropSprite = Child<Sprite>("Backdrop", go);
		popup.m_backdropSpriteUV = MakeFrame("backdrop", 600, 400);
		popup.m_continueSprite = Child<Sprite>("Continue", go);
		popup.m_continueSpriteUV = MakeFrame("continue", 100, 40);
		popup.m_emitters = new[] { Child<ParticleEmitter>("Sparkles", go) };
		SummaryDisplay summary = popup as SummaryDisplay;
		if (summary != null) summary.m_continueText = Child<OnGUITextImage>("ContinueText", go);
		return popup;
	}

	/// <summary>The location's node (and the back button it sets), on the current or a new profile.</summary>
	protected static Node MakeNode()
	{
		if (ProfileManager.CurrentProfile == null)
			ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Player"));
		new GameObject("BackButton", typeof(Sprite), typeof(BackButton));
		Node node = new GameObject("Node").AddComponent<Node>();
		node.m_backHotspot = MakeBox("Back", new Vector3(0, -360, 0), 40).GetComponent<Collider>();
		return node;
	}

	/// <summary>A node that needs no profile (title-only), saving on arrival or not.</summary>
	protected static Node TitleNode(bool save, string name = "Node")
	{
		Node node = new GameObject(name).AddComponent<Node>();
		node.m_titleInitOnly = true;
		node.m_saveOnArrival = save;
		return node;
	}

	/// <summary>An action queue that ends in a CountedAction.</summary>
	protected static ActionQueue Queue()
	{
		return new GameObject("Queue", typeof(CountedAction), typeof(ActionQueue)).GetComponent<ActionQueue>();
	}

	/// <summary>How many times a queue from Queue() has run.</summary>
	protected static int Runs(ActionQueue queue)
	{
		return queue.GetComponent<CountedAction>().Runs;
	}

	/// <summary>A draggable kept on the screen.</summary>
	protected static Draggable Dragger(GameObject go)
	{
		Draggable drag = go.AddComponent<Draggable>();
		drag.m_clampTo = new Rect(-510, -382, 1020, 764);
		return drag;
	}

	/// <summary>A sprite animation of the given number of frames on the object's sprite.</summary>
	protected static SpriteAnimation Anim(GameObject go, int frames = 3)
	{
		SpriteUV[] sprites = new SpriteUV[frames];
		for (int i = 0; i < frames; i++) sprites[i] = MakeFrame("frame" + i, 8, 8);
		SpriteAnimation anim = go.AddComponent<SpriteAnimation>();
		anim.m_sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		anim.m_sequence.sprites = sprites;
		return anim;
	}
}
