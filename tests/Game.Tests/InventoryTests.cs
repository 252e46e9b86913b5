/*
 * Tests the inventory bar against state variables. Items appear when their enabler variables are
 * set, scroll through two slots, and show tooltips. They can be dragged onto EyeCatcher sockets
 * that use them. The helpers build the bar from InventoryDisplay, InventoryTab, slot and scroll
 * buttons, with items as ScriptableObjects and GetItemAction queues that hand them out. MakeBar's
 * root is kept across scene loads. Tests declare state, load the scene and step once before
 * changing variables.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests : GameTest
{
	[Fact]
	public void ItemsFollowStateScrollShowTooltipsAndAreDroppedOnTheirUser()
	{
		DeclareState("int inv_coins", "bool inv_eye", "bool inv_gem", "bool inv_key");
		InventoryItem coin = Item("Coin", "inv_coins", true), eye = Item("Eye", "inv_eye"), gem = Item("Gem", "inv_gem"), key = Item("Key", "inv_key");
		// The eye is disabled once the key is held, so using the eye on its socket ends with the
		// key in its place.
		eye.m_disablers = new[] { "inv_key" };
		Bar bar = null;
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Input", typeof(HybridInput));
			new GameObject("Lockout", typeof(SkippableLockout));
			MakeLocalText(LocalizationMode.Development).m_keysFile = Shipped("Local Keys.txt");
			bar = MakeBar(coin, eye, gem, key);
			EyeCatcher socket = MakeBox("Socket", new Vector3(200, 200, 0), 60).AddComponent<EyeCatcher>();
			socket.m_eyeLeft = eye;
			socket.m_leftEyePlaced = GiveItem(key, "inv_key", new Vector3(200, 250, 0));
			MakeBox("Other socket", new Vector3(-200, 200, 0), 60).AddComponent<EyeCatcher>().m_eyeLeft = gem;
		});
		Player.Step();
		// With nothing held, both slots are empty and the tab is expected lowered to -400,
		// although MakeBar placed it at -300.
		Assert.Equal(new SpriteUV[] { null, null }, bar.Icons());
		Assert.Equal(-400f, bar.Tab.m_tabParent.position.y);

		StateManager.Set("inv_coins", 3);
		// Three coins show the coin icon and count frame Quantities[1], the x3 frame, since
		// Quantities holds the frames for two and three.
		Assert.Equal(new[] { coin.m_icon, null }, bar.Icons());
		Assert.Equal(bar.Quantities[1], bar.Counts[0].GetSpriteUV());
		// Tapping the tab raises it to -300 within 0.6 seconds; hovering over slot 0 then shows
		// the item's name.
		Tap(bar.Tab.transform.position);
		Player.Run(0.6f);
		Assert.Equal(-300f, bar.Tab.m_tabParent.position.y, 3);
		Player.MouseMove(ScreenOf(bar.Slots[0].transform.position));
		Player.Step(3);
		Assert.Contains("Coin", Player.Screen);

		// A third item in two slots scrolls to show it; the left button scrolls back.
		StateManager.Set("inv_eye", true);
		StateManager.Set("inv_gem", true);
		// Three held items in two slots: the view scrolls to show the newest two, so the left
		// button shows On and the right Off.
		Assert.Equal(new[] { eye.m_icon, gem.m_icon }, bar.Icons());
		Assert.Equal(new[] { bar.On, bar.Off }, new[] { bar.Left.GetComponent<Sprite>().GetSpriteUV(), bar.Right.GetComponent<Sprite>().GetSpriteUV() });
		Tap(bar.Left.transform.position);
		Assert.Equal(new[] { coin.m_icon, eye.m_icon }, bar.Icons());

		// Dropped where it is not wanted, the eye flies back to its slot.
		Player.MouseDown(ScreenOf(bar.Slots[1].transform.position));
		Player.MouseMove(ScreenOf(new Vector3(-200, 200, 0)));
		Player.Step(3);
		// While dragged, the item follows the cursor and its slot is left empty.
		Assert.True(bar.Cursor.gameObject.active);
		Assert.Equal(new Vector2(-200, 200), (Vector2)bar.Cursor.transform.position);
		Assert.Null(bar.Slots[1].GetSpriteUV());
		Player.MouseUp();
		Player.Step(2);
		Assert.False(bar.Cursor.gameObject.active);
		// An actor named after the item carries it back to its slot and is gone within two
		// seconds.
		Assert.NotNull(GameObject.Find("Inventory Pickup Actor Eye"));
		Player.Run(2f);
		Assert.Null(GameObject.Find("Inventory Pickup Actor Eye"));
		Assert.Equal(eye.m_icon, bar.Slots[1].GetSpriteUV());

		// Dropped on its socket it is used: the socket's queue gives the key, which replaces the eye.
		Drag(bar.Slots[1].transform.position, new Vector3(200, 200, 0));
		Player.Run(2f);
		// The socket's queue sets inv_key, and the key disables the eye, leaving gem and key in
		// view with the left button On.
		Assert.True(StateManager.GetBool("inv_key"));
		Assert.Equal(new[] { gem.m_icon, key.m_icon }, bar.Icons());
		Assert.Equal(new[] { bar.On, bar.Off }, new[] { bar.Left.GetComponent<Sprite>().GetSpriteUV(), bar.Right.GetComponent<Sprite>().GetSpriteUV() });
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AnotherKeyScrolledOutOfViewLandsAndAUserEnabledAgainRaisesTheBar()
	{
		DeclareState("bool inv_eye", "bool inv_gem", "bool inv_key", "bool inv_key2");
		InventoryItem key = Item("Key", "inv_key"), eye = Item("Eye", "inv_eye"), gem = Item("Gem", "inv_gem");
		// Either variable enables the key, so giving it again through inv_key2 adds no new icon.
		key.m_enablers = new[] { "inv_key", "inv_key2" };
		Bar bar = null;
		ActionQueue give = null;
		EyeCatcher socket = null;
		Player.Load(() =>
		{
			MakeCamera();
			new GameObject("Lockout", typeof(SkippableLockout));
			bar = MakeBar(key, eye, gem);
			give = GiveItem(key, "inv_key2", new Vector3(200, 250, 0));
			socket = MakeBox("Socket", new Vector3(200, 200, 0), 60).AddComponent<EyeCatcher>();
		});
		Player.Step();
		foreach (string v in new[] { "inv_key", "inv_eye", "inv_gem" }) StateManager.Set(v, true);
		// Key, eye and gem are all held; the view scrolls to the last two, leaving the key's slot
		// out of view.
		Assert.Equal(new[] { eye.m_icon, gem.m_icon }, bar.Icons());

		// The second key's slot is scrolled out: the key lands all the same.
		give.StartActionQueue();
		Player.Run(2f);
		Assert.Null(GameObject.Find("Inventory Pickup Actor Key"));
		Assert.Equal(-400f, bar.Tab.m_tabParent.position.y, 3);
		Assert.Empty(Player.Exceptions);

		// A socket disabled and enabled again still wants its eye, so the bar rises for it.
		socket.gameObject.active = false;
		Player.Step();
		socket.gameObject.active = true;
		// The socket is given its eye only after being re-enabled; within a second the bar rises
		// to -300 for it.
		socket.m_eyeLeft = eye;
		Player.Run(1f);
		Assert.Equal(-300f, bar.Tab.m_tabParent.position.y, 3);
	}

	// ---- helpers: the inventory bar as the game-init prefab has it ----

	internal class Bar
	{
		public InventoryDisplay Display;
		public InventoryTab Tab;
		/// <summary>
		/// Slots show item icons; Counts are the child sprites that show quantity frames.
		/// </summary>
		public Sprite[] Slots, Counts;
		public InventoryScrollButton Left, Right;
		public CursorFollower Cursor;
		public SpriteUV[] Quantities;
		public SpriteUV On, Off;
		/// <summary>
		/// Current frame of each slot in slot order, null for an empty slot.
		/// </summary>
		public SpriteUV[] Icons() { return Slots.Select(s => s.GetSpriteUV()).ToArray(); }
	}

	/// <summary>
	/// Builds an item with a 64x64 icon named after it; a counted item is enabled by an int
	/// variable, any other by a bool.
	/// </summary>
	internal static InventoryItem Item(string name, string enabler, bool counted = false)
	{
		InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
		item.name = item.m_name = name;
		item.m_icon = MakeFrame(name, 64, 64);
		if (counted) item.m_intEnablers = new[] { enabler };
		else item.m_enablers = new[] { enabler };
		return item;
	}

	/// <summary>A critical queue that gives an item lying in the scene at the given place.</summary>
	internal static ActionQueue GiveItem(InventoryItem item, string stateVar, Vector3 at)
	{
		// The given item's sprite lies at the given world point; the tests read stateVar
		// afterwards to see that the item was handed over.
		GameObject go = new GameObject("Give " + item.name, typeof(ActionQueue));
		GetItemAction give = go.AddComponent<GetItemAction>();
		give.m_item = item;
		give.m_stateVar = stateVar;
		give.m_sprite = new GameObject(item.name, typeof(Sprite)).GetComponent<Sprite>();
		give.m_sprite.m_spriteUV = item.m_icon;
		give.m_sprite.transform.position = at;
		return go.GetComponent<ActionQueue>();
	}

	/// <summary>Two slots on a tab that rises from y -400 to -300; scroll buttons either side.</summary>
	internal static Bar MakeBar(params InventoryItem[] items)
	{
		// Two slots, two count sprites, On and Off frames for the scroll buttons, and quantity
		// frames for counts of two and three.
		Bar b = new Bar { Slots = new Sprite[2], Counts = new Sprite[2], On = MakeFrame("on", 32, 32), Off = MakeFrame("off", 32, 32) };
		b.Quantities = new[] { MakeFrame("x2", 16, 16), MakeFrame("x3", 16, 16) };
		GameObject root = new GameObject("Inventory");
		// Kept across scene loads.
		Object.DontDestroyOnLoad(root);
		Transform tab = new GameObject("Tab").transform;
		tab.parent = root.transform;
		// The tab parent starts at -300; the tests expect the display to lower it to -400 while no
		// item is wanted.
		tab.position = new Vector3(0, -300, 0);
		b.Tab = Part(tab, "Tab Button", new Vector3(400, 60, 0), 60).AddComponent<InventoryTab>();
		b.Tab.gameObject.AddComponent<Button3D>();
		b.Tab.m_tabParent = tab;
		b.Tab.m_labelSprite = b.Tab.gameObject.AddComponent<Sprite>();
		b.Tab.m_tooltipBacking = Part(tab, "Tooltip", Vector3.zero, 0).AddComponent<Sprite>();
		for (int i = 0; i < 2; i++)
		{
			// Slot 0 sits at x -60 and slot 1 at x 60, 120 apart, each with a 100-unit box.
			GameObject slot = Part(tab, "Slot " + i, new Vector3(-60 + 120 * i, 0, 0), 100);
			b.Slots[i] = slot.AddComponent<Sprite>();
			slot.AddComponent<InventoryButton>().m_slotNumber = i;
			// Count sprite offset toward the slot's lower right.
			b.Counts[i] = Part(slot.transform, "Count", new Vector3(30, -30, 0), 0).AddComponent<Sprite>();
		}
		b.Left = Part(tab, "Left", new Vector3(-200, 0, 0), 60).AddComponent<InventoryScrollButton>();
		b.Right = Part(tab, "Right", new Vector3(200, 0, 0), 60).AddComponent<InventoryScrollButton>();
		foreach (InventoryScrollButton button in new[] { b.Left, b.Right })
		{
			button.gameObject.AddComponent<Sprite>();
			button.m_onSprite = b.On;
			button.m_offSprite = b.Off;
		}
		// The left button scrolls the view back one step and the right forward one.
		b.Left.m_scrollModifier = -1;
		b.Right.m_scrollModifier = 1;
		GameObject cursor = new GameObject("Cursor", typeof(Sprite), typeof(CursorFollower));
		cursor.transform.parent = root.transform;
		cursor.transform.position = new Vector3(0, 0, -50);
		// Hidden until an item is dragged.
		cursor.active = false;
		b.Cursor = cursor.GetComponent<CursorFollower>();
		b.Display = root.AddComponent<InventoryDisplay>();
		b.Display.m_inventoryItems = items;
		b.Display.m_itemGraphicSlots = b.Slots;
		b.Display.m_itemCountSlots = b.Counts;
		b.Display.m_quantitySpriteUVs = b.Quantities;
		b.Display.m_inventoryItemCursorFollower = b.Cursor;
		b.Display.m_slotColliderSize = new Vector2(100, 100);
		b.Display.m_slotSpriteSize = new Vector2(64, 64);
		b.Display.m_leftScrollButton = b.Left;
		b.Display.m_rightScrollButton = b.Right;
		return b;
	}
}
