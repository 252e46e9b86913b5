/*
 * Exercises the in-game book: opening it from the book button, journal order and page turns, tabs,
 * clues, the profile's journal.txt, the locked-book talker, the tutorial, the map and the
 * area-complete badge. BookSceneTest builds everything in a single Player.Load: camera, input,
 * development-mode text, lockout, back button, subtitles, the HUD and the whole book tree. After
 * that load it loads a new profile and steps once. Its protected fields keep hold of the built
 * objects. Each test then taps world positions and reads Player.Screen, the state manager and
 * component fields to check the result.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BookTests : BookSceneTest
{
	[Fact]
	public void MendedBookOpensOnTheNewestJournalSpreadAndTurnsPagesAndTabs()
	{
		BuildBook();
		Tap(BookButtonAt);
		// Before maus_1_hasBook is set, tapping the book button does not open the book.
		Assert.False(Book.Open);

		StateManager.Set("maus_1_hasBook", true);
		foreach (string v in new[] { "journal_b", "journal_a", "journal_c" }) StateManager.Set(v, true);
		// Journals unlock in the order b, a, c; ten steps give the pulser time to raise its glow
		// above zero alpha as a sign of new content.
		Player.Step(10);
		Assert.True(m_pulser.m_glowSprite.renderer.material.color.a > 0f);

		Assert.True(GameObject.Find("BackButton").renderer.enabled);
		Tap(BookButtonAt);
		Assert.True(Book.Open);
		// While the book is open the back button's renderer is off; opening also clears NewContent
		// and the glow.
		Assert.False(GameObject.Find("BackButton").renderer.enabled);
		Assert.False(Book.NewContent);
		Assert.Equal(0f, m_pulser.m_glowSprite.renderer.material.color.a);
		// Pages follow unlock order, two per spread: B and A on the first spread and C alone on
		// the newest, which is the one the book opens on.
		Assert.Contains("Page C", Player.Screen);
		Assert.DoesNotContain("Page A", Player.Screen);

		Tap(PrevAt);
		Assert.Equal(new[] { "Page B", "Page A" }, Player.Screen.Where(s => s.StartsWith("Page")));
		// On the first spread the previous-page button is hidden.
		Assert.False(m_prev.active);

		Tap(TabAt(BookTab.MAP));
		Assert.Equal(BookTab.MAP, Book.CurrentTab);
		Assert.True(m_mapItems.active);
		Assert.False(m_journalItems.active);
		// The selected tab is drawn forward, at z -5.
		Assert.Equal(-5f, m_tabs[(int)BookTab.MAP].transform.localPosition.z);

		Tap(Outside);
		Assert.False(Book.Open);
		// Closing deactivates the book's parent root, not only the book.
		Assert.False(m_book.transform.parent.gameObject.active);
	}

	[Fact]
	public void NewCluesLightTheirTabAndUnsetCluesAreBlank()
	{
		BuildBook();
		StateManager.Set("maus_1_hasBook", true);
		StateManager.Set("journal_a", true);
		StateManager.Set("clue_maus_1", true);
		Tap(BookButtonAt);
		Assert.Equal(BookTab.JOURNAL, Book.CurrentTab);
		// The book still opens on the journal, but the clue unlocked before opening lights the
		// CLUES tab.
		Assert.True(m_tabs[(int)BookTab.CLUES].Lit);

		Tap(TabAt(BookTab.CLUES));
		Assert.False(m_tabs[(int)BookTab.CLUES].Lit);
		Assert.False(Book.NewClue);
		CluePage page = m_clueItems.GetComponentInChildren<CluePage>();
		// Only clue_maus_1 is set, so the first clue sprite keeps its frame and the second is
		// blank (null UV).
		Assert.NotNull(page.m_sprites[0].GetSpriteUV());
		Assert.Null(page.m_sprites[1].GetSpriteUV());
	}

	[Fact]
	public void JournalOrderIsSavedWithTheProfileAndReadBack()
	{
		BuildBook();
		StateManager.Set("journal_c", true);
		StateManager.Set("journal_a", true);
		ProfileManager.CurrentProfile.Save();
		// The first profile's folder is named 0; journal.txt lists the names in unlock order, c
		// then a.
		string journal = Path.Combine(ProfileManager.ProfilesPath, "0", "journal.txt");
		Assert.Equal(new[] { "journal_c", "journal_a" }, File.ReadAllLines(journal));

		// A saved name still locked by state, or unknown, does not become a page.
		File.WriteAllLines(journal, new[] { "journal_a", "nosuch", "journal_b", "journal_c" });
		ProfileManager.SetCurrentProfile(ProfileManager.Profiles[0]);
		// Trace: journal_a is kept, nosuch is unknown and is logged and dropped, journal_b is
		// dropped because its state is false, and journal_c is kept.
		Assert.Equal(new[] { "journal_a", "journal_c" }, Book.OrderingToArray());
		Assert.Contains(Player.Log, l => l.Contains("nosuch"));
		Assert.False(Book.NewContent);
	}

	[Fact]
	public void LockedBookTalksLineByLineUnderTheLockout()
	{
		BookLockTalker talker = null;
		BuildBook(() =>
		{
			// A box in front of the book, tapped to make the broken book speak; each line's clip
			// lasts one second.
			talker = MakeBox("LockedBook", new Vector3(0, -200, -5), 60).AddComponent<BookLockTalker>();
			talker.m_subtitle = new[] { Voice("I am broken.", 1f), Voice("Mend me.", 1f) };
		});
		Tap(talker.transform.position);
		Assert.Contains("I am broken.", Player.Screen);
		Assert.True(SkippableLockout.Active());
		Player.Run(1f);
		// The lockout lasts exactly the length of the line, then frees itself.
		Assert.False(SkippableLockout.Active());

		Tap(talker.transform.position);
		Assert.Contains("Mend me.", Player.Screen);
		Player.Run(1.1f);
		Tap(talker.transform.position);
		// Both lines have now been spoken, so a further tap starts nothing.
		Assert.False(Subtitles.IsPlaying);

		talker.gameObject.active = false;
		// Deactivating and reactivating the talker takes it back to its first line.
		talker.gameObject.active = true;
		Tap(talker.transform.position);
		Assert.Contains("I am broken.", Player.Screen);
		// Disabled mid-line, it gives back the lockout.
		talker.gameObject.active = false;
		Player.Run(1.1f);
		Assert.False(SkippableLockout.Active());
	}

	[Fact]
	public void TutorialWalksThroughItsStatesAndClosesTheBook()
	{
		BookTutorial tutorial = null;
		BookTutorialPane[] panes = null;
		GameObject button = null;
		BuildBook(() =>
		{
			// The tutorial holds a blocker, a button and two panes. Each state names the panes to
			// show, where the button goes and which tab to open.
			tutorial = new GameObject("Tutorial").AddComponent<BookTutorial>();
			tutorial.m_blocker = new GameObject("Blocker");
			button = MakeBox("Next", new Vector3(0, 250, -5), 40);
			button.AddComponent<BookTutorialButton>().m_tutorial = tutorial;
			tutorial.m_button = button;
			panes = new[] { Pane("Tabs"), Pane("Map") };
			tutorial.m_panes = panes;
			tutorial.m_states = new[] {
				new BookTutorialState { m_show = new[] { panes[0] }, m_buttonLocation = new Vector3(100, 250, -5), m_bookTab = BookTab.JOURNAL },
				new BookTutorialState { m_show = new[] { panes[1] }, m_buttonLocation = new Vector3(-100, 250, -5), m_bookTab = BookTab.MAP } };
		});
		// Panes start blank and get their frame only when a state shows them.
		Assert.Null(panes[0].GetComponent<Sprite>().GetSpriteUV());
		StateManager.Set("maus_1_hasBook", true);
		Tap(BookButtonAt);

		Tap(button.transform.position);
		Player.Run(1f);
		Assert.NotNull(panes[0].GetComponent<Sprite>().GetSpriteUV());
		Assert.Equal(new Vector3(100, 250, -5), button.transform.localPosition);
		// After the first tap, state 0 shows the first pane, moves the button to its location and
		// puts it on layer 0 so it takes touches.
		Assert.Equal(0, button.layer);

		Tap(button.transform.position);
		Player.Run(1.5f);
		// The second state switches the book to the map tab, blanks the first pane and shows the
		// second.
		Assert.Equal(BookTab.MAP, Book.CurrentTab);
		Assert.Null(panes[0].GetComponent<Sprite>().GetSpriteUV());
		Assert.NotNull(panes[1].GetComponent<Sprite>().GetSpriteUV());

		Tap(button.transform.position);
		Player.Run(0.5f);
		Assert.False(Book.Open);
		// A tap past the last state closes the book and moves both the button and the blocker to
		// layer 2, out of reach of touches.
		Assert.Equal(2, button.layer);
		Assert.Equal(2, tutorial.m_blocker.layer);
	}

	[Fact]
	public void MapShowsAreasPlayerAndHintMarkersAndHoverNames()
	{
		HintAtMaus3();
		// The full hint tapped at maus_3 opens the book on the map tab.
		Assert.Equal(BookTab.MAP, Book.CurrentTab);

		// The seen and done Mausoleum shows its complete frame and the unseen Garden stays blank.
		// maus_1 has the done mark and maus_3 has none, with both markers on maus_3.
		Assert.Same(m_areaDone, m_areas[0].GetComponent<Sprite>().GetSpriteUV());
		Assert.Null(m_areas[1].GetComponent<Sprite>().GetSpriteUV());
		Assert.Same(m_doneMark, m_locations[0].GetComponent<Sprite>().GetSpriteUV());
		Assert.Null(m_locations[1].GetComponent<Sprite>().GetSpriteUV());
		Assert.True(m_here.gameObject.active);
		Assert.Equal(m_locations[1].transform.position, m_here.transform.position);
		Assert.True(m_hinted.gameObject.active);
		Assert.Equal(m_locations[1].transform.position, m_hinted.transform.position);

		// A touch on the map names the nearest area.
		Tap(m_areas[0].transform.position + new Vector3(5, 5, 0));
		Assert.Contains("Mausoleum", Player.Screen);
		Tap(m_areas[1].transform.position);
		Assert.Contains(MapHover.m_unexploredName, Player.Screen);
		// Off the map, the bubble goes back to its default.
		Player.MouseMove(ScreenOf(new Vector3(-450, 350, 0)));
		// Two steps let the hover notice that the pointer has left the map.
		Player.Step(2);
		Assert.DoesNotContain(MapHover.m_unexploredName, Player.Screen);
		Assert.Same(m_book.m_mapBubbleDefaultUV, m_book.m_mapBubble.GetSpriteUV());

		// Once the challenge is done and the player is somewhere unmapped, both markers stay off.
		StateManager.Set("maus_3_plateRemoved", true);
		StateManager.Set("profile_currentLocation", "nowhere");
		Tap(TabAt(BookTab.JOURNAL));
		// Leaving the map tab and coming back makes the map read the new state.
		Tap(TabAt(BookTab.MAP));
		Assert.False(m_here.gameObject.active);
		Assert.False(m_hinted.gameObject.active);
		Assert.Same(m_doneMark, m_locations[1].GetComponent<Sprite>().GetSpriteUV());
	}

	[Fact]
	public void AreaCompleteBadgeAnimatesWhenTheNodesLastChallengeIsDone()
	{
		DeclareState();
		// Loads the shipped challenge graph, which defines which challenges art_07 holds.
		ChallengeGraph.Initialize(Shipped("ChallengeGraph.txt"));
		NodeCompleteBadge badge = null;
		Player.RegisterScene("art_07", () =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			MakeLocalText(LocalizationMode.Development);
			TitleNode(false);
			new GameObject("Check").AddComponent<NodeComplete>();
			GameObject go = MakeBox("Badge", new Vector3(300, 330, -5), 60);
			// The badge plays a 0.5-second animation, and its label child plays its own 0.3-second
			// clip.
			go.AddComponent<Animation>().clip = new AnimationClip { name = "badge", length = 0.5f };
			badge = go.AddComponent<NodeCompleteBadge>();
			badge.m_label = Child<Animation>("Label", go);
			badge.m_label.clip = new AnimationClip { name = "label", length = 0.3f };
			Child<TextMesh>("Text", go);
		});
		Node.LoadNode("art_07");
		Player.Step(2);
		// The label shows its localized text, and while challenges remain the badge does not
		// animate.
		Assert.Equal("Area Complete", badge.GetComponentInChildren<TextMesh>().text);
		Assert.False(badge.animation.isPlaying);

		foreach (string v in new[] { "art_07_has_green_orb", "art_07_has_purple_orb", "art_07_has_golden_orb" }) StateManager.Set(v, true);
		// Setting the three orb flags completes the node's last challenge, and one step starts the
		// badge animation.
		Player.Step();
		Assert.True(badge.animation.isPlaying);

		Player.MouseMove(ScreenOf(badge.transform.position));
		Player.Step(2);
		Assert.True(badge.m_label.IsPlaying("label"));
		Player.MouseMove(ScreenOf(Vector3.zero));
		Player.Step(2);
		// Hovering plays the label forward; moving away plays it back, with speed -1.
		Assert.Equal(-1f, badge.m_label["label"].speed);

		// Arriving with the area already complete shows the badge without the animation.
		Node.LoadNode("art_07");
		Player.Step(2);
		Assert.Equal("art_07", Node.CurrentNode.NodeName);
		Assert.False(badge.animation.isPlaying);
	}

	/// <summary>
	/// The pane's sprite gets its own frame before the pane component is added, so shown (UV set)
	/// and blank (UV null) can be told apart.
	/// </summary>
	BookTutorialPane Pane(string name)
	{
		GameObject go = new GameObject(name, typeof(Sprite));
		go.GetComponent<Sprite>().m_spriteUV = MakeFrame(name, 20, 20);
		return go.AddComponent<BookTutorialPane>();
	}
}

/// <summary>
/// The game-init objects of the book as the scene holds them: the hint meter and button, the book
/// button and pulser, the subtitles and lockout, and the book with its tabs, page buttons, three
/// journal pages (journal_a/b/c), a clue page and the map (three locations, two areas).
/// </summary>
public abstract class BookSceneTest : GameTest
{
	/// <summary>
	/// World positions that Tap aims at; they match the boxes built in BuildHud.
	/// </summary>
	protected static readonly Vector3 BookButtonAt = new Vector3(450, -330, -5), HintButtonAt = new Vector3(-450, -330, -5);
	protected static readonly Vector3 HelpAt = new Vector3(-380, -330, -5);
	protected static readonly Vector3 Outside = new Vector3(-450, 300, 0), PrevAt = new Vector3(-300, -250, 0);
	/// <summary>
	/// Tabs stack down the right side of the book, 60 units apart: tab 0 at y 200, tab 2 at y 80.
	/// </summary>
	protected static Vector3 TabAt(BookTab tab) { return new Vector3(400, 200 - 60 * (int)tab, 0); }

	protected Book m_book;
	protected BookPulser m_pulser;
	protected HintButton m_hint;
	protected PuzzleHelp m_help;
	protected BookTabButton[] m_tabs;
	protected GameObject m_journalItems, m_mapItems, m_clueItems, m_prev;
	protected StayInactive m_here, m_hinted;
	protected GameObject[] m_locations, m_areas;
	protected SpriteUV m_doneMark, m_areaDone;

	/// <summary>
	/// The optional action runs inside the same load after everything else, so whatever it builds
	/// joins the same scene.
	/// </summary>
	protected void BuildBook(System.Action more = null)
	{
		// The journal flags and the map's seen and done flags that the book and map read.
		DeclareState("bool journal_a", "bool journal_b", "bool journal_c", "bool seen_maus", "bool done_maus", "bool seen_garden");
		ChallengeGraph.Initialize(Shipped("ChallengeGraph.txt"));
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			MakeLocalText(LocalizationMode.Development);
			new GameObject("Lockout", typeof(SkippableLockout));
			new GameObject("BackButton", typeof(Sprite), typeof(BackButton));
			MakeSubtitles();
			BuildHud();
			BuildBookObjects();
			if (more != null) more();
		});
		// The player's profile, loaded after the game-init objects as Node does: the book hides.
		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("Ann"));
		// One step lets the book react to the newly loaded profile before a test starts tapping.
		Player.Step();
	}

	/// <summary>The book built, the Mausoleum seen and done, the player at maus_3 and a full hint tapped.</summary>
	protected void HintAtMaus3()
	{
		BuildBook();
		foreach (string v in new[] { "maus_1_hasBook", "seen_maus", "done_maus" }) StateManager.Set(v, true);
		StateManager.Set("profile_currentLocation", "maus_3");
		// A full meter makes the tap give a hint rather than do nothing.
		HintStatus.Fullness = 1f;
		Tap(HintButtonAt);
	}

	void BuildHud()
	{
		// The hint meter fills in two seconds; the button has hint and skip labels, two particle
		// emitters and an 11-frame fill animation.
		new GameObject("HintStatus").AddComponent<HintStatus>().m_secondsToFill = 2f;
		GameObject hint = MakeBox("HintButton", HintButtonAt, 60);
		m_hint = hint.AddComponent<HintButton>();
		m_hint.m_buttonSprite = hint.AddComponent<Sprite>();
		m_hint.m_labelSprite = Child<Sprite>("Label", hint);
		m_hint.m_hintLabel = MakeFrame("hint", 40, 20);
		m_hint.m_skipLabel = MakeFrame("skip", 40, 20);
		m_hint.m_fullParticles = Child<ParticleEmitter>("Full", hint);
		m_hint.m_surfaceParticles = Child<ParticleEmitter>("Surface", hint);
		m_hint.m_maxSurfacePosition = 20f;
		m_hint.m_buttonAnimation = Sequence("fill", 11);
		m_help = MakeBox("Help", HelpAt, 40).AddComponent<PuzzleHelp>();
		m_help.m_sprite = m_help.gameObject.AddComponent<Sprite>();
		m_help.m_spriteUV = MakeFrame("help", 40, 40);

		GameObject button = MakeBox("BookButton", BookButtonAt, 60);
		button.AddComponent<Button3D>();
		// The book button swaps between its broken and fixed sprites and has a 3-frame opening
		// animation; the pulser's glow sits on this button.
		BookButton book = button.AddComponent<BookButton>();
		book.m_bookIconSprite = button.AddComponent<Sprite>();
		book.m_brokenBookSprite = MakeFrame("broken", 60, 60);
		book.m_fixedBookSprite = MakeFrame("fixed", 60, 60);
		book.m_bookAnimation = Child<SpriteAnimation>("Opening", button);
		book.m_bookAnimation.m_sequence = Sequence("open", 3);

		m_pulser = new GameObject("Pulser").AddComponent<BookPulser>();
		m_pulser.m_screenSprite = Child<Sprite>("Screen", m_pulser.gameObject);
		m_pulser.m_glowSprite = Child<Sprite>("Glow", button);
	}

	void BuildBookObjects()
	{
		GameObject root = new GameObject("BookRoot", typeof(BoxCollider));
		m_book = Child<Book>("Book", root);
		root.AddComponent<PinchZoom>().m_target = m_book.transform;
		// The absorber is a 2000-unit box at z 50, behind the pages at z 40, so it only takes
		// touches that land outside the pages.
		MakeBox("Absorber", new Vector3(0, 0, 50), 2000).AddComponent<BookClickAbsorber>().transform.parent = root.transform;
		GameObject book = m_book.gameObject;
		// The pages' backdrop takes the touches that miss a button; the absorber lies around it.
		m_book.m_backgroundSprite = MakeBox("Pages", new Vector3(0, 0, 40), 700).AddComponent<Sprite>();
		m_book.m_backgroundSprite.transform.parent = book.transform;
		m_book.m_hintElements = Child<Transform>("Hint", book).gameObject;
		m_book.m_hintText = Child<OnGUIText>("HintText", m_book.m_hintElements);
		m_book.m_hintText.gameObject.AddComponent<GameGUIItem>();
		m_book.m_hintText.m_isInBook = true;
		m_book.m_journalItems = m_journalItems = Child<Transform>("Journal", book).gameObject;
		m_book.m_mapItems = m_mapItems = Child<Transform>("Map", book).gameObject;
		m_book.m_clueItems = m_clueItems = Child<Transform>("Clues", book).gameObject;
		m_book.m_flowerItems = Child<Transform>("Flowers", book).gameObject;
		// Four tabs, indexed by BookTab, so m_tabs[(int)tab] is that tab's button; each gets a
		// glow sprite for its lit state.
		m_tabs = new BookTabButton[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject tab = MakeBox("Tab" + i, TabAt((BookTab)i), 50);
			tab.transform.parent = book.transform;
			m_tabs[i] = tab.AddComponent<BookTabButton>();
			m_tabs[i].m_tab = (BookTab)i;
			m_tabs[i].m_additive = Child<Sprite>("Glow", tab);
			m_tabs[i].m_additive.m_spriteUV = MakeFrame("glow", 50, 50);
		}
		m_book.m_journalButton = m_tabs[0]; m_book.m_mapButton = m_tabs[1];
		m_book.m_cluesButton = m_tabs[2]; m_book.m_flowersButton = m_tabs[3];
		m_prev = MakeBox("Prev", PrevAt, 40);
		m_prev.AddComponent<JournalPageButton>().m_pageTurn = -1;
		m_prev.transform.parent = book.transform;
		m_book.m_prevPageButton = m_prev;
		m_book.m_nextPageButton = MakeBox("Next", new Vector3(300, -250, 0), 40);
		m_book.m_nextPageButton.AddComponent<JournalPageButton>().m_pageTurn = 1;
		m_book.m_nextPageButton.transform.parent = book.transform;
		m_book.m_orbCountNumerator = Child<OnGUIText>("Orbs", book);
		m_book.m_orbCountDenominator = Child<OnGUIText>("OrbsOf", book);
		// Empty quest, orb and flower lists leave those parts of the book with nothing to show.
		m_book.m_questIcons = new Sprite[0]; m_book.m_questVars = new string[0]; m_book.m_orbs = new Sprite[0];
		m_book.m_flowers = new Sprite[0]; m_book.m_flowersVar = new string[0];
		// Each journal page's text key is Page A, B or C, shown as is in development text mode.
		// Its var and tiebreaker follow its index.
		m_book.m_journalPageData = new[] { "journal_a", "journal_b", "journal_c" }.Select((v, i) =>
			new JournalPageData { m_prefab = Page(v, "Page " + (char)('A' + i)), m_var = v, m_tiebreaker = i }).ToArray();
		// One clue page with two clue flags; the prefab's own list matches.
		m_book.m_cluePageData = new[] { new CluePageData { m_prefab = CluePrefab(), m_vars = new[] { "clue_maus_1", "clue_gdsouth_1" } } };
		m_book.m_guiSkin = ScriptableObject.CreateInstance<GUISkin>();
		m_book.m_mapLabelStyle = "label";
		BuildMap();
	}

	void BuildMap()
	{
		m_book.m_mapBubble = Child<Sprite>("Bubble", m_mapItems);
		m_book.m_mapBubbleDefaultUV = MakeFrame("bubble", 40, 40);
		MapLocator locator = Child<MapLocator>("Locator", m_mapItems);
		m_doneMark = MakeFrame("done", 10, 10);
		string[] names = { "maus_1", "maus_3", "gdsouth_06" };
		m_locations = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			MapLocation location = Child<MapLocation>(names[i], locator.gameObject);
			// Locations step diagonally: maus_1 at (-100, 100), maus_3 at (-40, 40), gdsouth_06 at
			// (20, -20).
			location.transform.position = new Vector3(-100 + 60 * i, 100 - 60 * i, 0);
			location.m_completeNodeUV = m_doneMark;
			location.gameObject.AddComponent<Sprite>();
			m_locations[i] = location.gameObject;
		}
		// The here and hinted markers are StayInactive objects, so the map turns them on and off.
		locator.m_indicator = m_here = Marker("Here", locator.gameObject);
		locator.m_hintIndicator = m_hinted = Marker("Hinted", locator.gameObject);

		// The hover box is 500 units wide at z 10, covering both areas, so touches on the map
		// reach it.
		MapHover hover = MakeBox("MapHover", new Vector3(0, 0, 10), 500).AddComponent<MapHover>();
		hover.transform.parent = m_mapItems.transform;
		hover.m_unexploredIcon = MakeFrame("unexplored", 40, 40);
		m_areaDone = MakeFrame("area done", 80, 80);
		// The Garden has no complete flag, so it can only show as seen or blank.
		m_areas = new[] { Area("Mausoleum", new Vector3(-80, 80, 0), "seen_maus", "done_maus"), Area("Garden", new Vector3(100, -80, 0), "seen_garden", "") };
		hover.m_areas = m_areas.Select(a => a.GetComponent<MapArea>()).ToArray();
	}

	/// <summary>
	/// Links a map sprite, which swaps frames on its seen and complete flags, to a map area
	/// carrying the hover name and icon.
	/// </summary>
	GameObject Area(string name, Vector3 at, string seen, string done)
	{
		MapSprite sprite = Child<MapSprite>(name, m_mapItems);
		sprite.gameObject.AddComponent<Sprite>();
		sprite.transform.position = at;
		sprite.m_visibleVar = seen; sprite.m_completeVar = done;
		sprite.m_visibleSprite = MakeFrame(name, 80, 80);
		sprite.m_completeSprite = m_areaDone;
		MapArea area = sprite.gameObject.AddComponent<MapArea>();
		area.m_areaName = name; area.m_areaIcon = sprite.m_visibleSprite; area.m_linkedSprite = sprite;
		return sprite.gameObject;
	}

	StayInactive Marker(string name, GameObject parent)
	{
		StayInactive marker = Child<StayInactive>(name, parent);
		marker.gameObject.AddComponent<Sprite>().m_spriteUV = MakeFrame(name, 16, 16);
		return marker;
	}

	static GameObject Page(string name, string text)
	{
		// Player.Prefab builds each page as a prefab that the book instantiates.
		return Player.Prefab(() =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<OnGUIText>().m_isInBook = true;
			go.AddComponent<JournalPage>().m_textKey = text;
			return go;
		});
	}

	static GameObject CluePrefab()
	{
		return Player.Prefab(() =>
		{
			GameObject go = new GameObject("clues_maus");
			go.AddComponent<OnGUIText>().m_isInBook = true;
			CluePage page = go.AddComponent<CluePage>();
			page.m_textKey = "Clues";
			page.m_vars = new[] { "clue_maus_1", "clue_gdsouth_1" };
			page.m_sprites = new[] { Child<Sprite>("Clue1", go), Child<Sprite>("Clue2", go) };
			foreach (Sprite s in page.m_sprites) s.m_spriteUV = MakeFrame(s.name, 30, 30);
			return go;
		});
	}

	protected static SpriteSequence Sequence(string name, int frames)
	{
		SpriteSequence sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		sequence.sprites = Enumerable.Range(0, frames).Select(i => MakeFrame(name + i, 10, 10)).ToArray();
		return sequence;
	}

	protected static SubtitledAudio Voice(string text, float seconds)
	{
		SubtitledAudio voice = ScriptableObject.CreateInstance<SubtitledAudio>();
		voice.audioClip = new AudioClip(text, seconds);
		// A single subtitle line spans the whole clip, so text and audio end together.
		voice.lines = new[] { new SubtitleLine { speaker = "Jacob", startTime = 0f, endTime = seconds, text = text } };
		return voice;
	}
}
