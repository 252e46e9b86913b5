using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers hidden-object rooms, the orb puzzle and the detail placement table, each driven through
/// taps, drags and the game clock.
/// </summary>
public class HiddenObjectTests : GameTest
{
	/// <summary>
	/// Twelve names but only eleven labels and found flags, so entering with all of them always
	/// leaves one object unchosen.
	/// </summary>
	static readonly string[] Names = { "Coin", "Key", "Cup", "Fan", "Hat", "Pen", "Bell", "Comb", "Dice", "Egg", "Lamp", "Mask" };

	[Fact]
	public void ObjectsFoundByClickingAreStruckOutSavedRestoredAndFinishWithTheQueue()
	{
		Begin(Names);
		// A chosen object has a list slot; ChosenIndex is negative for one left out.
		HiddenObject[] chosen = m_objects.Where(o => o.ChosenIndex >= 0).ToArray();
		// Eleven, one for each label Begin gives the list.
		Assert.Equal(11, chosen.Length);
		// The first object is the required one, so it is always among the chosen.
		Assert.Contains(m_objects[0], chosen);
		// The spare stays visible but has no collider, so the tap on it further down must change
		// nothing.
		HiddenObject spare = m_objects.Single(o => o.ChosenIndex < 0);
		Assert.True(spare.gameObject.active);
		Assert.Null(spare.collider);
		// The inventory display is parked at x 10000 while the room runs; it comes back to 0 once
		// every object is found.
		Assert.Equal(10000f, m_bar.Display.transform.position.x);
		// Both sides are sorted because the order of objects on the list is not fixed.
		Assert.Equal(chosen.Select(o => o.name).OrderBy(n => n), m_list.Labels.Select(Text).OrderBy(n => n));

		Tap(m_objects[0].transform.position);
		Tap(spare.transform.position);
		Player.Run(0.4f);
		// The slot is looked up by name, since the coin may sit on any label.
		int slot = System.Array.FindIndex(m_list.Labels, l => l.Name == "Coin");
		Assert.True(m_list.Strikeouts[slot].renderer.enabled);
		// Only the coin's strikeout shows; tapping the spare struck nothing.
		Assert.Equal(1, m_list.Strikeouts.Count(s => s.renderer.enabled));
		Player.Run(2f);
		// After its found animation the coin is hidden, and its flag is saved to the profile's
		// vars.txt as the only true found flag.
		Assert.False(m_objects[0].gameObject.active);
		Assert.Single(File.ReadAllLines(Path.Combine(ProfileManager.ProfilesPath, "0", "vars.txt")), l => l.Contains("hoRoom_FoundObject_") && l.EndsWith("true"));

		// A new session: state comes back from the profile and the room is entered again.
		StateManager.LoadStateArray(new string[0]);
		ProfileManager.CurrentProfile.Load();
		Node.LoadNode("hoRoom");
		Player.Step(2);
		Assert.False(m_objects[0].gameObject.active);
		Assert.True(m_list.Strikeouts[slot].renderer.enabled);
		// The snapshot is taken before tapping, and it includes the coin found in the earlier
		// session.
		foreach (HiddenObject ho in m_objects.Where(o => o.ChosenIndex >= 0).ToArray()) Tap(ho.transform.position);
		Player.Run(1f);
		Assert.True(m_list.Strikeouts.All(s => s.renderer.enabled && s.m_rightBorder == 0));
		// With the list complete, the display returns from x 10000 to 0.
		Assert.Equal(0f, m_bar.Display.transform.position.x);
		Player.Run(2f);
		// The room's queue gives the prize, and it shows in the first inventory slot.
		Assert.True(StateManager.GetBool("hoPrize"));
		Assert.Equal(m_prize.m_icon, m_bar.Slots[0].GetSpriteUV());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void ObjectsSharingANameShareOneLocalisedLabelAndAnUnchosenTwinIsRemoved()
	{
		// The key "Coin" reads "Gold coin": the required object bears it, and so does the one
		// optional object left unchosen (the fifth); two chosen objects share "Key".
		Directory.CreateDirectory(Path.Combine(DataPath, "TextAssets"));
		// The key file lists Names one per line, so line i here translates key i: "Coin" reads
		// "Gold coin" and every other key reads as itself.
		File.WriteAllText(Path.Combine(DataPath, "TextAssets", "Local Dictionary.txt"), "Gold coin\n" + string.Join("\n", Names.Skip(1)));
		string[] names = (string[])Names.Clone();
		// A second "Coin" in the fifth place, an optional object that shares the required object's
		// label.
		names[4] = "Coin";
		// Now "Key" is at places 1 and 2, so two chosen objects share one label.
		names[2] = "Key";
		// The room sets Application.dataPath so the dictionary under DataPath is read; giving a
		// key file also turns localisation on.
		Begin(names, () => Application.dataPath = DataPath, new TextAsset("keys", string.Join("\n", Names)));
		// The unchosen "Coin" twin is destroyed, which Unity's object test reports as false.
		Assert.False(m_objects[4]);
		Assert.Contains("Gold coin", m_list.Labels.Select(Text));
		HiddenObjectLabel label = m_list.Labels.Single(l => l.Name == "Key");
		// The count suffix shows how many objects the shared label still stands for.
		Assert.Equal("Key (2)", Text(label));
		Tap(m_objects[1].transform.position);
		Player.Run(0.5f);
		// One of the pair found: the count suffix drops but the label is not struck.
		Assert.Equal("Key", Text(label));
		Assert.Equal(0, m_list.Strikeouts.Count(s => s.renderer.enabled));
		Tap(m_objects[2].transform.position);
		Player.Run(0.5f);
		// Finding the second object of the pair strikes the shared label.
		Assert.True(m_list.Strikeouts[System.Array.IndexOf(m_list.Labels, label)].renderer.enabled);
	}

	[Fact]
	public void AHintRingsTheFirstUnfoundObjectAndTheLastFindStartsTheParade()
	{
		// Every chosen object but the one in slot 10 was found in an earlier visit.
		ItemParade parade = null;
		GameObject backdrop = null;
		Begin(Names, () =>
		{
			parade = new GameObject("Parade", typeof(Animation)).AddComponent<ItemParade>();
			parade.animation.clip = new AnimationClip { name = "in", length = 0.3f };
			parade.m_children = new[] { backdrop = new GameObject("Parade backdrop") };
			parade.m_items = new[] { Pair(m_prize), Pair(m_medal) };
			parade.m_setToTrueWhenDone = new[] { "hoParadeDone" };
			parade.m_exitNode = "hall";
			parade.m_exitNodeDelay = 1f;
			parade.m_itemPrefab = Player.Prefab(() =>
			{
				GameObject item = new GameObject("Parade item", typeof(BoxCollider), typeof(Sprite), typeof(Animation), typeof(ItemParadeItem));
				item.animation.clip = new AnimationClip { name = "in", length = 0.2f };
				return item;
			}).GetComponent<Sprite>();
		}, null, new[] { "bool hoParadeDone" }, 10);
		// The parade's children stay hidden until the last object is found.
		Assert.False(backdrop.active);
		// With ten found and hidden, exactly one chosen object is still showing.
		HiddenObject last = m_objects.Single(o => o.gameObject.active && o.ChosenIndex >= 0);

		// A full meter, so the press gives a hint rather than being refused.
		HintStatus.Fullness = 1f;
		HintStatus.PressedHintButton();
		GameObject ring = GameObject.Find("Hint ring(Clone)");
		// The ring is centred on the unfound object at z -1000, in front of the room.
		Assert.Equal(new Vector3(last.transform.position.x, last.transform.position.y, -1000), ring.transform.position);
		Player.Run(5.1f);
		// Well past the ring's lifetime it has destroyed itself.
		Assert.False(ring);

		Tap(last.transform.position);
		Player.Run(1.5f);
		Assert.True(backdrop.active);
		// The parade items are on layer 0, so taps reach them.
		Assert.Equal(0, GameObject.Find("Parade item(Clone)").layer);
		Tap(new Vector3(-100, 0, 0));
		Tap(new Vector3(100, 0, 0));
		Player.Run(0.5f);
		// Taking both items sets the medal's flag and the parade's done flag.
		Assert.True(StateManager.GetBool("hoMedal") && StateManager.GetBool("hoParadeDone"));
		Player.Run(2f);
		// The parade leaves for its exit node after its one-second exit delay.
		Assert.Equal("hall", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void OrbsTakenInTheLightsColourStrikeTheirLabelsAndTheLastReturns()
	{
		// One taken flag per orb, listed in the same order as puzzle.m_orbTakenVars.
		DeclareState("bool orb_a", "bool orb_b", "bool orb_c");
		// The saved location is where the puzzle returns to once the last orb is taken.
		StateManager.Set("orb_savedLocation", "hall");
		FakeOrb[] orbs = new FakeOrb[3];
		FakeHO puzzle = null;
		Player.Load(() =>
		{
			Lasting();
			puzzle = new GameObject("Orbs", typeof(FakeHO)).GetComponent<FakeHO>();
			puzzle.m_orbTakenVars = new[] { "orb_a", "orb_b", "orb_c" };
			HiddenObjectLabelList list = Labels(3);
			puzzle.m_labels = list.m_labels;
			puzzle.m_objectStrikeouts = list.m_strikeouts;
			puzzle.m_actionQueue = new GameObject("Return", typeof(ActionQueue), typeof(OrbReturnAction)).GetComponent<ActionQueue>();
			// The orbs hang under a shelf that is off the world's origin.
			Transform shelf = new GameObject("Shelf").transform;
			// Off the origin, an orb's world position differs from its local one; the jump check
			// below depends on that difference.
			shelf.position = new Vector3(300, 100, 0);
			for (int i = 0; i < 3; i++)
			{
				// Local x -100, 0 and 100 put the orbs at world x 200, 300 and 400.
				GameObject go = Part(shelf, "Orb " + i, new Vector3(-100 + 100 * i, 0, 0), 40);
				go.AddComponent<Sprite>();
				go.AddComponent<Animation>().clip = new AnimationClip { name = "found", length = 0.2f };
				orbs[i] = go.AddComponent<FakeOrb>();
				orbs[i].m_takenVar = puzzle.m_orbTakenVars[i];
				// Frames plain, green, purple, gold; colour schemes 1 to 3 match the green, purple
				// and golden labels.
				orbs[i].m_spriteUVs = new[] { MakeFrame("plain", 40, 40), MakeFrame("green", 40, 40), MakeFrame("purple", 40, 40), MakeFrame("gold", 40, 40) };
				orbs[i].m_puzzle = puzzle;
				orbs[i].m_alreadyHasOrb = new GameObject("Has one", typeof(ActionQueue)).GetComponent<ActionQueue>();
			}
		});
		Player.RegisterScene("hall", () => { });
		Player.Step();
		Assert.Equal(new[] { "Green Orb", "Purple Orb", "Golden Orb" }, puzzle.m_labels.Select(Text));

		Tap(orbs[0].transform.position);
		// With no colour scheme set, a tap does not take the orb.
		Assert.False(StateManager.GetBool("orb_a"));
		StateManager.Set("art_04_oldColourScheme", 1);
		Vector3 before = orbs[0].transform.position;
		Tap(orbs[0].transform.position);
		float jump = 0;
		// Tracks the largest move in any one step over 60 steps; it must stay under 40, the orb's
		// size.
		for (int i = 0; i < 60; i++, Player.Step()) { jump = Mathf.Max(jump, ((Vector2)orbs[0].transform.position - (Vector2)before).magnitude); before = orbs[0].transform.position; }
		Assert.True(jump < 40, "the orb jumped " + jump);
		Assert.True(StateManager.GetBool("art_07_has_green_orb") && puzzle.m_objectStrikeouts[0].renderer.enabled);
		Tap(orbs[1].transform.position);
		// Under scheme 1 only the green orb can be taken.
		Assert.False(StateManager.GetBool("orb_b"));

		StateManager.Set("art_04_oldColourScheme", 2);
		Tap(orbs[1].transform.position);
		StateManager.Set("art_04_oldColourScheme", 3);
		Tap(orbs[2].transform.position);
		Assert.True(puzzle.m_objectStrikeouts.All(s => s.renderer.enabled));
		Player.Run(1.5f);
		// The last orb's queue returns to "hall" from orb_savedLocation.
		Assert.Equal("hall", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void DetailsDraggedToTheirGoalsLockAndTheLastEjects()
	{
		AudioClip place = new AudioClip("place", 1f);
		// The table's own sound is replaced by this clip so the test can check it plays.
		Detail[] details = Table(scene => scene.m_placementSFX = new[] { place });

		// Dropped short of its goal, a detail flies back; the grab keeps it 45 units above the pointer.
		Drag(details[0].transform.position, new Vector3(0, 0, 0));
		Player.Run(0.5f);
		// Flown back to its rest point.
		Assert.Equal(new Vector2(-300, -200), (Vector2)details[0].transform.position);
		Assert.False(details[0].Locked);

		// A pointer at (200, -45) holds the detail 45 higher, at (200, 0), its goal.
		Drag(details[0].transform.position, new Vector3(200, -45, 0));
		Player.Run(0.5f);
		Assert.True(details[0].Locked);
		Assert.Equal(new Vector2(200, 0), (Vector2)details[0].transform.position);
		Assert.NotNull(GameObject.Find("Sparkle(Clone)"));
		Assert.True(Playing(place));

		HintStatus.Fullness = 1f;
		HintStatus.PressedHintButton();
		// The hint marks the one unlocked detail's goal, (200, 100), at z -50.
		Assert.Equal(new Vector3(200, 100, -50), GameObject.Find("Ring(Clone)").transform.position);

		// A tap far from anything neither locks nor moves a detail.
		Tap(new Vector3(-450, 300, 0));
		Assert.False(details[1].Locked);
		// Pointer at y 55 plus 45 puts detail 1 on its goal at (200, 100).
		Drag(details[1].transform.position, new Vector3(200, 55, 0));
		Player.Run(1.5f);
		// Both locked: the table sets its flag and ejects to "hall".
		Assert.True(StateManager.GetBool("dp_done"));
		Assert.Equal("hall", Application.loadedLevelName);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void SkippingPlacesOnlyTheDetailsLeftAndCompletesOnce()
	{
		ActionQueue queue = null;
		// The completion queue is kept so the test can count how often it runs.
		Detail[] details = Table(scene => scene.m_completionActionQueue = queue = Queue());
		Drag(details[1].transform.position, new Vector3(200, 55, 0));
		Player.Run(0.5f);
		Assert.True(details[1].Locked);
		// Only detail 0 is left to place; the queue must still run just once.
		DetailPlacementScene.PlaceAllDetails();
		Player.Run(2f);
		Assert.True(details[0].Locked);
		Assert.Equal(1, Runs(queue));
		Assert.Empty(Player.Exceptions);
	}


	// ---- helpers: the game's lasting objects, a profile, the room "hoRoom" and a placement table ----

	HiddenObject[] m_objects;
	HiddenObjectLabelList m_list;
	InventoryTests.Bar m_bar;
	InventoryItem m_prize, m_medal;

	/// <summary>Enters "hoRoom": the first name is the required object, the rest optional; one empty
	/// label per chosen object. The first `found` slots are marked found beforehand.</summary>
	void Begin(string[] names, System.Action room = null, TextAsset keys = null, string[] extra = null, int found = 0)
	{
		List<string> vars = new List<string> { "bool hoPrize", "bool hoMedal" };
		// Eleven found flags, one per label, indexed by chosen slot.
		for (int i = 0; i < 11; i++) vars.Add("bool hoRoom_FoundObject_" + i);
		DeclareState(vars.Concat(extra ?? new string[0]).ToArray());
		m_prize = InventoryTests.Item("Prize", "hoPrize");
		m_medal = InventoryTests.Item("Medal", "hoMedal");
		Player.Load(() =>
		{
			Lasting(keys);
			m_bar = InventoryTests.MakeBar(m_prize, m_medal);
		});
		// A saved profile is needed for found flags to reach vars.txt.
		ProfileManager.SetCurrentProfile(ProfileManager.CreateProfile("p"));
		// Set before the room loads so the room reads them on entry.
		for (int i = 0; i < found; i++) StateManager.Set("hoRoom_FoundObject_" + i, true);
		Player.RegisterScene("hall", () => { });
		Player.RegisterScene("hoRoom", () =>
		{
			TitleNode(true).m_backHotspot = MakeBox("Exit", new Vector3(0, -350, 0), 40).collider;
			HiddenObjectScene scene = new GameObject("HO scene", typeof(Animation)).AddComponent<HiddenObjectScene>();
			scene.m_hidingAnimation = scene.animation;
			scene.animation.clip = new AnimationClip { name = "hide", length = 0.5f };
			// Eleven labels, matching the eleven found flags.
			scene.m_normalLabelList = m_list = Labels(11);
			scene.m_smallScreenLabelList = new GameObject("Small list").AddComponent<HiddenObjectLabelList>();
			scene.m_smallScreenBacking = new GameObject("Small backing").AddComponent<HOListTouchScroller>();
			scene.m_normalBacking = new GameObject("Backing", typeof(Sprite)).GetComponent<Sprite>();
			// Objects 80 apart from x -440, so the twelfth stands at x 440.
			m_objects = names.Select((n, i) => Findable(n, new Vector3(-440 + 80 * i, 200, 0))).ToArray();
			scene.m_requiredObjects = m_objects.Take(1).ToArray();
			scene.m_optionalObjects = m_objects.Skip(1).ToArray();
			scene.m_hintPrefab = Player.Prefab(() =>
			{
				HOHintRing ring = new GameObject("Hint ring", typeof(HOHintRing)).GetComponent<HOHintRing>();
				new GameObject("Sparks", typeof(ParticleEmitter)).transform.parent = ring.transform;
				ring.m_lifeTime = 2f; ring.m_fadeInTime = 0.2f; ring.m_fadeOutTime = 0.5f; ring.m_zoomInTime = 0.5f; ring.m_maxScale = 3f;
				return ring.gameObject;
			});
			scene.m_actionQueue = InventoryTests.GiveItem(m_prize, "hoPrize", Vector3.zero);
			// Runs last so a test can add to or change what the room set up.
			if (room != null) room();
		});
		Node.LoadNode("hoRoom");
		// Two steps let the room load and its objects start.
		Player.Step(2);
	}

	/// <summary>The objects the title and game-init prefabs keep across scenes.</summary>
	static void Lasting(TextAsset keys = null)
	{
		// Development mode unless a key file is given, which turns localisation on.
		LocalText text = MakeLocalText(keys == null ? LocalizationMode.Development : LocalizationMode.On);
		text.m_keysFile = keys ?? Shipped("Local Keys.txt");
		// The scenes' camera stands behind everything they bring forward (items at z -2200).
		Systems(true, -3000);
		Object.DontDestroyOnLoad(new GameObject("Back", typeof(Sprite), typeof(BackButton)));
		Object.DontDestroyOnLoad(text.gameObject);
	}

	/// <summary>A placement table of two details (resting at (-300, -200) and (-300, -50), their goals at
	/// (200, 0) and (200, 100)) that sets "dp_done" and leaves for "hall" once both lock.</summary>
	Detail[] Table(System.Action<DetailPlacementScene> setUp)
	{
		DeclareState("bool dp_done");
		Detail[] details = new Detail[2];
		Player.Load(() =>
		{
			Lasting();
			// The table sits behind the details (z 10 against -20) and its 1000-unit box covers
			// the play area.
			DetailPlacementScene scene = MakeBox("Table", new Vector3(0, 0, 10), 1000).AddComponent<DetailPlacementScene>();
			scene.m_stateVar = "dp_done";
			scene.m_ejectionNode = "hall";
			scene.m_placementSFX = new[] { new AudioClip("place", 1f) };
			scene.m_clickBlocker = new GameObject("Absorber").AddComponent<HiddenObjectClickAbsorber>();
			scene.m_hintEffect = Player.Prefab(() => new GameObject("Ring", typeof(HOHintRing)).AddComponent<ParticleEmitter>().gameObject).GetComponent<HOHintRing>();
			for (int i = 0; i < 2; i++)
			{
				// Rest points at y -200 and -50; z -20 keeps the details in front of the table.
				GameObject go = MakeBox("Detail " + i, new Vector3(-300, -200 + 150 * i, -20), 40);
				go.AddComponent<MeshRenderer>();
				Dragger(go);
				details[i] = go.AddComponent<Detail>();
				details[i].m_restPoint = new Vector2(-300, -200 + 150 * i);
				// Goals at (200, 0) and (200, 100).
				details[i].m_goalPoint = new Vector2(200, 100 * i);
				details[i].m_effectPrefab = Player.Prefab(() => new GameObject("Sparkle"));
			}
			scene.m_details = details;
			setUp(scene);
		});
		Player.RegisterScene("hall", () => { });
		Player.Step();
		return details;
	}

	static ItemParadePair Pair(InventoryItem item)
	{
		return new ItemParadePair { item = item, largeSprite = MakeFrame("Large " + item.name, 100, 100) };
	}

	static HiddenObject Findable(string name, Vector3 at)
	{
		GameObject go = MakeBox(name, at, 40);
		go.AddComponent<Animation>().clip = new AnimationClip { name = "found", length = 0.2f };
		HiddenObject ho = go.AddComponent<HiddenObject>();
		ho.m_prettyName = name;
		return ho;
	}

	/// <summary>A find list of empty labels, each with its text and its strikeout.</summary>
	internal static HiddenObjectLabelList Labels(int count)
	{
		HiddenObjectLabelList list = new GameObject("List").AddComponent<HiddenObjectLabelList>();
		list.m_labels = new HiddenObjectLabel[count];
		list.m_strikeouts = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			list.m_labels[i] = new GameObject("Label " + i, typeof(HiddenObjectLabel)).GetComponent<HiddenObjectLabel>();
			list.m_labels[i].transform.parent = list.transform;
			// Text() reads this TextMesh.
			new GameObject("Text", typeof(TextMesh)).transform.parent = list.m_labels[i].transform;
			list.m_strikeouts[i] = new GameObject("Strikeout", typeof(Sprite)).GetComponent<Sprite>();
			list.m_strikeouts[i].transform.parent = list.m_labels[i].transform;
			// An 80 by 4 strikeout frame.
			list.m_strikeouts[i].m_spriteUV = MakeFrame("strike", 80, 4);
		}
		return list;
	}

	static string Text(HiddenObjectLabel label)
	{
		return label.GetComponentInChildren<TextMesh>().text;
	}
}
