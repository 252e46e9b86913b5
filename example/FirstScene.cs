// The host's part of starting the game, as the engine would: it registers the prefabs that Node.Awake
// loads from Resources (engine, title and game init), the scenes the start reaches, and builds the
// first scene's objects from the game's own classes with their fields wired as the scene has them.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class FirstScene
{
	/// <summary>The first scene (index 0), also the title scene SystemGUI goes back to.</summary>
	public const string TitleScene = "Title";
	/// <summary>The scene Play loads for a new game (SystemGUI.m_startScene).</summary>
	public const string StartScene = "Ascent_NewGame";
	/// <summary>The scene the main menu's Credits loads (SystemGUI.m_creditsScene).</summary>
	public const string CreditsScene = "Credits";

	/// <summary>Registers the prefabs and scenes, then loads the first scene.</summary>
	public static void Build()
	{
		RegisterPrefabs();
		Player.RegisterScene(TitleScene, BuildTitle);
		Player.RegisterScene(StartScene, () => Scene(new AudioClip("Ascent music", 90f), new AudioClip("Ascent wind", 30f)));
		Player.RegisterScene(FullVersionUpgrade.PayWallSceneName, BuildPayWall);
		Player.RegisterScene(CreditsScene, BuildCredits);
		Player.Load(BuildTitle);
	}

	/// <summary>The title scene: a title-only node, the state and profile set-up, the title screen.</summary>
	public static void BuildTitle()
	{
		StateProfileInit init = new GameObject("State Profile Init").AddComponent<StateProfileInit>();
		init.m_stateVars = Shipped("StateVariables.txt");
		init.m_challengeGraph = Shipped("ChallengeGraph.txt");
		LocalText text = new GameObject("LocalText").AddComponent<LocalText>();
		text.m_keysFile = Shipped("Local Keys.txt");
		text.m_mode = LocalizationMode.On;
		Node node = Scene(null, null);
		node.m_titleInitOnly = true;
		node.m_sceneHasGUI = false;
		node.m_saveOnArrival = false;
		new GameObject("Title Screen").AddComponent<TitleScreenLauncher>();
	}

	/// <summary>The credits roll over a full-screen collider that takes the tap that skips it; the
	/// spoiler lines show once the escape sequence has begun.</summary>
	static void BuildCredits()
	{
		CameraAndInput();
		Credits credits = Box(new GameObject("Credits"), 1024, 768).AddComponent<Credits>();
		credits.m_exitToLevel = TitleScene;
		credits.m_baseDelay = 1f;
		credits.m_perNameDelay = 0.25f;
		credits.m_betweenEntryDelay = 0.5f;
		credits.m_fadeTime = 0.5f;
		credits.m_fadeOffset = 20f;
		credits.m_skin = ScriptableObject.CreateInstance<GUISkin>();
		credits.m_headingStyle = "heading";
		credits.m_nameStyle = "name";
		credits.m_showSpoilerCreditsVar = "orb_escapeSequence";
	}

	/// <summary>The Pay Wall screen, selling the store's full game.</summary>
	static void BuildPayWall()
	{
		FullVersionUpgrade wall = new GameObject("Pay Wall").AddComponent<FullVersionUpgrade>();
		Serialized(wall, "m_fullVersionUnlock", s_fullGame);
		wall.m_rects = ScriptableObject.CreateInstance<FullVersionUpgradeRects>();
		wall.m_rects.statusTextRect = new Rect(30, 500, 963, 60);
		wall.m_guiSkin = ScriptableObject.CreateInstance<GUISkin>();
		wall.m_errorLabelStyle = "label";
	}

	/// <summary>What every node's scene has: the camera, the input and the node.</summary>
	static Node Scene(AudioClip music, AudioClip ambience)
	{
		CameraAndInput();
		Node node = new GameObject("Node").AddComponent<Node>();
		node.m_BGM = music;
		node.m_ambient = ambience;
		return node;
	}

	static void CameraAndInput()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.transform.position = new Vector3(0, 0, -10);
		camera.GetComponent<Camera>().orthographicSize = UnityEngine.Screen.height / 2f;
		new GameObject("Input", typeof(HybridInput));
	}

	// ---- prefabs (Resources) ----

	static void RegisterPrefabs()
	{
		Player.RegisterResource("EngineTitleInitPrefabs/Engine", Player.Prefab(Engine));
		Player.RegisterResource("EngineTitleInitPrefabs/Sideloader", Player.Prefab(Sideloader));
		Player.RegisterResource("TitleInitPrefabs/_Option Manager", Player.Prefab(Options));
		Player.RegisterResource("TitleInitPrefabs/SystemGUI", Player.Prefab(Menu));
		Player.RegisterResource("TitleInitPrefabs/Store", Player.Prefab(Store));
		Player.RegisterResource("GameInitPrefabs/In-Game GUI", Player.Prefab(InGameGUI));
	}

	/// <summary>Scene loader, full-screen fader, the lockout that blocks input while it is on, the cheats and the quit page.</summary>
	static GameObject Engine()
	{
		GameObject root = Kept("Engine");
		root.AddComponent<SceneLoader>();
		GameObject fader = Child(root, "Fullscreen Fader", new Vector3(0, 0, -9), typeof(MeshRenderer));
		fader.GetComponent<MeshRenderer>().material.color = new Color(0, 0, 0, 0);
		fader.AddComponent<FullscreenFader>();
		GameObject lockout = Box(Child(root, "Skippable Lockout", new Vector3(0, 0, -8)), 1024, 768);
		lockout.layer = Layer.NON_INTERACTIVE;
		lockout.AddComponent<SkippableLockout>();
		root.AddComponent<Cheats>();
		root.AddComponent<OpenWebpageOnQuit>();
		return root;
	}

	static GameObject Sideloader()
	{
		GameObject root = Kept("Sideloader");
		Serialized(root.AddComponent<Sideloader>(), "m_guiSkin", ScriptableObject.CreateInstance<GUISkin>());
		return root;
	}

	/// <summary>The full-version flag: off in the starting set, on in the set the full game applies.</summary>
	static OptionBool s_fullVersion;
	static OptionSet s_demoSet, s_fullSet;
	static Product s_fullGame;

	static GameObject Options()
	{
		s_fullVersion = ScriptableObject.CreateInstance<OptionBool>();
		s_fullVersion.name = "Full Version";
		s_demoSet = OptionSetOf("Demo", 0, false);
		s_fullSet = OptionSetOf("Full Game", 10, true);
		OptionManager manager = new GameObject("_Option Manager").AddComponent<OptionManager>();
		manager.m_startingSets = new[] { s_demoSet };
		manager.m_masterSetList = new[] { s_demoSet, s_fullSet };
		return manager.gameObject;
	}

	static OptionSet OptionSetOf(string name, float priority, bool full)
	{
		OptionSet set = ScriptableObject.CreateInstance<OptionSet>();
		set.name = name;
		set.m_priority = priority;
		OptionSetter setter = new OptionSetter(s_fullVersion);
		setter.m_boolValue = full;
		set.m_setters = new[] { setter };
		return set;
	}

	/// <summary>The Android Market store, selling the full game (StoreSettings decides whether it is the active one).</summary>
	static GameObject Store()
	{
		Product product = s_fullGame = ScriptableObject.CreateInstance<Product>();
		product.name = "Full Game";
		Serialized(product, "m_appliedOptionSets", new[] { s_fullSet });
		StoreItem item = ScriptableObject.CreateInstance<StoreItem>();
		item.name = "Full Game Item";
		Serialized(item, "m_sku", "full_game");
		Serialized(item, "m_product", product);
		GameObject root = Kept("Android Market Store");
		AndroidMarketStore store = root.AddComponent<AndroidMarketStore>();
		Serialized(store, "m_items", new[] { item });
		Serialized(store, "m_storeKind", StoreSettings.StoreKind.AndroidGoogle);
		return root;
	}

	/// <summary>The system menus, with the full-screen collider that blocks the scene while one is open.</summary>
	static GameObject Menu()
	{
		GameObject root = Kept("SystemGUI");
		SystemGUI gui = root.AddComponent<SystemGUI>();
		gui.m_guiSkin = ScriptableObject.CreateInstance<GUISkin>();
		gui.m_mainMenuRect = new Rect(362, 300, 300, 400);
		gui.m_welcomeRect = new Rect(20, 20, 300, 120);
		gui.m_versionRect = new Rect(10, 10, 200, 40);
		gui.m_profilesWidth = 400;
		gui.m_newProfileWidth = 400;
		gui.m_settingWidth = 500;
		gui.m_inGameWidth = 300;
		gui.guiTransitionDuration = 0.25f;
		gui.m_startScene = StartScene;
		gui.m_titleSceneName = TitleScene;
		gui.m_isFullVersion = s_fullVersion;
		gui.inputBlocker = Box(Child(root, "Input Blocker", new Vector3(0, 0, -7)), 1024, 768).GetComponent<Collider>();
		root.AddComponent<BFGLib>();
		return root;
	}

	// ---- the in-game GUI (game init) ----

	static GameObject InGameGUI()
	{
		GameObject root = Kept("In-Game GUI");
		root.AddComponent<HintStatus>();
		root.AddComponent<CompletionFanfare>().m_soundEffect = new AudioClip("Fanfare", 2f);

		GameObject menu = Box(Child(root, "Menu Button", new Vector3(-462, 334, -1), typeof(MeshRenderer)), 100, 100);
		menu.AddComponent<Button3D>();
		menu.AddComponent<MenuButton>();

		// In front of the Skippable Lockout (z -8), which takes every other touch while it is on.
		GameObject skip = Box(Child(root, "Skip Button", new Vector3(462, -334, -9)), 100, 100);
		SpriteOn(skip, null);
		skip.AddComponent<SkipButton>().m_spriteUV = Frame("skip", 100, 100);

		GameObject back = Box(Child(root, "Back Button", new Vector3(0, -334, -1)), 100, 100);
		SpriteOn(back, Frame("back", 100, 100));
		back.AddComponent<BackButton>().m_labelSprite = SpriteOn(Child(back, "Label", Vector3.zero), Frame("back label", 100, 30));

		Subtitles subtitles = Child(root, "Subtitles", Vector3.zero).AddComponent<Subtitles>();
		subtitles.m_characters = new SubtitleCharacter[0];
		subtitles.m_subtitleBacking = Child(root, "Subtitle Backing", new Vector3(0, -300, -1), typeof(MeshRenderer));
		subtitles.guiskin = ScriptableObject.CreateInstance<GUISkin>();
		subtitles.m_styleInSkin = "label";
		subtitles.m_subtitleTextRect = new Rect(112, 650, 800, 100);
		subtitles.m_bookJacob = SpriteOn(Child(root, "Book Companion", new Vector3(-400, -300, -1)), null).gameObject;
		subtitles.m_bookJacob.AddComponent<SpriteAnimation>().m_sequence = Sequence("companion talking", 4, 100, 100);

		GameObject popup = Box(Child(root, "Popup Message", new Vector3(0, 0, -6)), 1024, 768);
		PopupMessageDisplay display = popup.AddComponent<PopupMessageDisplay>();
		display.text = Child(popup, "Text", Vector3.zero).AddComponent<OnGUITextImage>();
		display.m_backdropSprite = SpriteOn(Child(popup, "Backdrop", Vector3.zero), null);
		display.m_backdropSpriteUV = Frame("popup", 600, 400);
		display.m_continueSprite = SpriteOn(Child(popup, "Continue", new Vector3(0, -150, 0)), null);
		display.m_continueSpriteUV = Frame("continue", 200, 50);
		display.m_emitters = new ParticleEmitter[0];

		HintButtonOn(Box(Child(root, "Hint Button", new Vector3(462, 334, -1)), 100, 100));
		BookOn(root);
		InventoryOn(root);
		return root;
	}

	/// <summary>The hint meter: an eleven-frame fill animation, its label and the particles.</summary>
	static void HintButtonOn(GameObject go)
	{
		HintButton hint = go.AddComponent<HintButton>();
		hint.m_buttonSprite = SpriteOn(go, null);
		hint.m_labelSprite = SpriteOn(Child(go, "Label", new Vector3(0, -40, 0)), null);
		hint.m_hintLabel = Frame("hint", 80, 20);
		hint.m_skipLabel = Frame("skip", 80, 20);
		hint.m_buttonAnimation = Sequence("hint fill", 11, 100, 100);
		hint.m_fullParticles = Child(go, "Full Particles", Vector3.zero, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		hint.m_surfaceParticles = Child(go, "Surface Particles", Vector3.zero, typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		hint.m_minSurfacePosition = -40;
		hint.m_maxSurfacePosition = 40;
	}

	/// <summary>The journal book (in its zoomable holder), its button and the pulse that marks new content.</summary>
	static void BookOn(GameObject root)
	{
		GameObject button = Box(Child(root, "Book Button", new Vector3(-462, -334, -1)), 100, 100);
		button.AddComponent<Button3D>();
		BookButton bookButton = button.AddComponent<BookButton>();
		bookButton.m_bookIconSprite = SpriteOn(button, null);
		bookButton.m_bookGlowSprite = SpriteOn(Child(button, "Glow", Vector3.zero), null);
		bookButton.m_brokenBookSprite = Frame("broken book", 100, 100);
		bookButton.m_fixedBookSprite = Frame("book", 100, 100);
		bookButton.m_bookAnimation = bookButton.m_bookGlowSprite.gameObject.AddComponent<SpriteAnimation>();
		bookButton.m_bookAnimation.m_sequence = Sequence("book glow", 3, 100, 100);
		BookPulser pulser = button.AddComponent<BookPulser>();
		pulser.m_screenSprite = SpriteOn(Child(root, "Book Pulse", new Vector3(0, 0, -2)), Frame("pulse", 1024, 768));
		pulser.m_glowSprite = bookButton.m_bookGlowSprite;

		GameObject holder = Box(Child(root, "Book Holder", new Vector3(0, 0, -3)), 1024, 768);
		GameObject page = Child(holder, "Book", Vector3.zero);
		PinchZoom zoom = holder.AddComponent<PinchZoom>();
		zoom.m_target = page.transform;
		zoom.m_doNotClaimInstance = true;
		Book book = page.AddComponent<Book>();
		book.m_backgroundSprite = SpriteOn(page, Frame("book pages", 1024, 768));
		book.m_guiSkin = ScriptableObject.CreateInstance<GUISkin>();
		book.m_mapLabelStyle = "label";
		book.m_mapItems = Child(page, "Map", Vector3.zero);
		book.m_journalItems = Child(page, "Journal", Vector3.zero);
		book.m_clueItems = Child(page, "Clues", Vector3.zero);
		book.m_flowerItems = Child(page, "Flowers", Vector3.zero);
		book.m_hintElements = Child(book.m_mapItems, "Hint", Vector3.zero);
		// Shown by the GameGUIItem on it, as the game's HUD texts are.
		book.m_hintText = Child(book.m_hintElements, "Hint Text", Vector3.zero, typeof(GameGUIItem)).AddComponent<OnGUIText>();
		book.m_hintText.m_isInBook = true;
		book.m_mapBubble = SpriteOn(Child(book.m_mapItems, "Bubble", Vector3.zero), null);
		book.m_mapBubbleDefaultUV = Frame("bubble", 60, 60);
		book.m_journalPageData = new JournalPageData[0];
		book.m_cluePageData = new CluePageData[0];
		book.m_questIcons = new Sprite[0];
		book.m_questVars = new string[0];
		book.m_orbs = new Sprite[0];
		book.m_flowers = new Sprite[0];
		book.m_flowersVar = new string[0];
		book.m_orbCountNumerator = Child(page, "Orbs", Vector3.zero).AddComponent<OnGUIText>();
		book.m_orbCountDenominator = Child(page, "Orbs Total", Vector3.zero).AddComponent<OnGUIText>();
		book.m_nextPageButton = Box(Child(page, "Next Page", new Vector3(400, -300, -1)), 60, 60);
		book.m_prevPageButton = Box(Child(page, "Previous Page", new Vector3(-400, -300, -1)), 60, 60);
		book.m_journalButton = Tab(page, book, BookTab.JOURNAL, 0);
		book.m_mapButton = Tab(page, book, BookTab.MAP, 1);
		book.m_cluesButton = Tab(page, book, BookTab.CLUES, 2);
		book.m_flowersButton = Tab(page, book, BookTab.FLOWERS, 3);
	}

	static BookTabButton Tab(GameObject page, Book book, BookTab tab, int index)
	{
		GameObject go = Box(Child(page, tab + " Tab", new Vector3(460, 200 - index * 100, 5)), 60, 90);
		BookTabButton button = go.AddComponent<BookTabButton>();
		button.m_tab = tab;
		button.m_book = book;
		button.m_additive = SpriteOn(go, Frame(tab + " tab", 60, 90));
		return button;
	}

	/// <summary>The inventory tab along the bottom of the screen, with no items of its own; its label is
	/// the button that raises and lowers it (the tab starts m_retractDistance below where it is put).</summary>
	static void InventoryOn(GameObject root)
	{
		GameObject tab = Child(root, "Inventory Tab", new Vector3(0, -270, -1));
		GameObject label = Box(Child(tab, "Label", new Vector3(250, 20, 0)), 120, 30);
		label.AddComponent<Button3D>();
		InventoryTab inventoryTab = label.AddComponent<InventoryTab>();
		inventoryTab.m_tabParent = tab.transform;
		inventoryTab.m_labelSprite = SpriteOn(label, null);
		inventoryTab.m_inventoryLabelUV = Frame("inventory", 120, 30);
		inventoryTab.m_closeLabelUV = Frame("close", 120, 30);
		inventoryTab.m_guiskin = ScriptableObject.CreateInstance<GUISkin>();
		inventoryTab.m_tooltipBacking = SpriteOn(Child(tab, "Tooltip", new Vector3(0, 80, 0)), null);
		inventoryTab.m_tooltipBackingSpriteUV = Frame("tooltip", 200, 40);
		InventoryDisplay display = tab.AddComponent<InventoryDisplay>();
		display.m_inventoryItems = new InventoryItem[0];
		display.m_itemGraphicSlots = new Sprite[0];
		display.m_itemCountSlots = new Sprite[0];
		display.m_quantitySpriteUVs = new SpriteUV[0];
		display.m_inventoryItemCursorFollower = Child(root, "Item Cursor", new Vector3(0, 0, -4)).AddComponent<CursorFollower>();
		SpriteOn(display.m_inventoryItemCursorFollower.gameObject, null);
	}

	// ---- helpers ----

	public static TextAsset Shipped(string fileName)
	{
		return new TextAsset(Path.GetFileNameWithoutExtension(fileName), File.ReadAllText(Path.Combine(Application.dataPath, "TextAssets", fileName)));
	}

	/// <summary>A root object kept across scene loads.</summary>
	static GameObject Kept(string name)
	{
		return new GameObject(name, typeof(DontDestroyOnLoad));
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>Gives the object a box collider of the given size (world units are screen pixels).</summary>
	static GameObject Box(GameObject go, float width, float height)
	{
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go;
	}

	static Sprite SpriteOn(GameObject go, SpriteUV frame)
	{
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.m_spriteUV = frame;
		return sprite;
	}

	/// <summary>An animation of count frames of the given pixel size.</summary>
	static SpriteSequence Sequence(string name, int count, float width, float height)
	{
		SpriteSequence sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		sequence.sprites = new SpriteUV[count];
		for (int i = 0; i < count; i++) sequence.sprites[i] = Frame(name + " " + i, width, height);
		return sequence;
	}

	/// <summary>A sprite frame of the given pixel size on its own atlas.</summary>
	static SpriteUV Frame(string name, float width, float height)
	{
		Atlas atlas = ScriptableObject.CreateInstance<Atlas>();
		atlas.texture = new Texture2D(256, 256);
		atlas.materials = new[] { new Material(), new Material(), new Material(), new Material() };
		SpriteUV frame = ScriptableObject.CreateInstance<SpriteUV>();
		frame.name = name;
		frame.atlas = atlas;
		frame.uvRect = new Rect(0, 0, 1, 1);
		frame.size = new Vector2(width, height);
		return frame;
	}

	/// <summary>A field the editor fills from the prefab's saved data ([SerializeField] protected ones too).</summary>
	static void Serialized(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
			.SetValue(target, value);
	}
}
