using UnityEngine;
using System;

/// <summary>
/// Static singleton facade over the book; most state is static, so every static member assumes
/// Awake has set s_instance.
/// </summary>
public class Book : MonoBehaviour, IStateListener, IProfileData {
	public AudioClip m_bookOpenSound;
	public AudioClip m_bookCloseSound;
	public AudioClip[] m_pageTurnSound;
	
	public Sprite m_backgroundSprite;
	
	public GameObject m_hintElements;
	public OnGUIText m_hintText;
	
	public GameObject m_mapItems;
	public GameObject m_journalItems;
	public GameObject m_clueItems;
	public GameObject m_flowerItems;
		
	public Sprite m_mapBubble;
	public SpriteUV m_mapBubbleDefaultUV;
	public GUISkin m_guiSkin;
	public Rect m_mapLabelRect;
	public string m_mapLabelStyle;
	
	public string m_orbActiveVar = "orb_active_count";
	public string m_orbDeactiveVar = "orb_deactivated_count";
		
	public JournalPageData[] m_journalPageData;
	public CluePageData[] m_cluePageData;
	public Vector2 m_rightPageOffset;
	public GameObject m_nextPageButton;
	public GameObject m_prevPageButton;
	public Sprite[] m_questIcons;
	public string[] m_questVars;
	public Sprite[] m_orbs;
	public OnGUIText m_orbCountNumerator;
	public OnGUIText m_orbCountDenominator;
	public string[] m_flowersVar;
    public Sprite[] m_flowers;
	
	public BookTabButton m_journalButton;
	public BookTabButton m_mapButton;
	public BookTabButton m_cluesButton;
	public BookTabButton m_flowersButton;
	public float m_activeTabZOffset = -5f;
	public float m_inactiveTabZOffset = 5f;
	
	public PopupMessage m_tutorialMessage;
	public string m_tutorialCompleteVar;

	private static bool s_bookVisibility;
	private static BookTab s_currentTab;
	
	private static Book s_instance = null;
	
	private static int s_pageMax = 0;
	private static int s_currentPage;
	
	private static int s_clueMax = 0;
	private static int s_currentClue = 0;
	
	private static GameObject m_leftPage;
	private static GameObject m_rightPage;
	
	private static bool s_newJournal;
	private static bool s_newClue;
	private static bool s_newFlower;

	private static bool s_newContent;
	
	private bool m_mapAreaActive;
	
	private string m_bubbleText;
	
	static public bool Open {
		get {
			return Book.s_bookVisibility;
		}
		set {
			if(s_instance == null) {
				Debug.LogWarning("Trying to open/close book, but there's no instance yet.");
			}
			
			// The hint display refreshes on every open request, even when the book is already
			// open.
			if(value) {
				// Update the hint display when the book is opened.
				UpdateHintDisplay();
			}
			
			// Sounds, tab choice and animation run only on a real state change, so repeated sets
			// do nothing.
			if(value == true && s_bookVisibility == false) {
				AudioManager.PlaySFX(s_instance.m_bookOpenSound);
				// The tab is chosen before ShowBook, because ShowBook's UpdateTab clears the flag
				// of the tab it shows, and AutoSelectTab reads those flags.
				AutoSelectTab();
				ShowBook();
				BookButton.AnimateBookOpen();
			}
			if(value == false && s_bookVisibility == true) {
				AudioManager.PlaySFX(s_instance.m_bookCloseSound);
				BookButton.AnimateBookClosed();
				HideBook();
			}
		}
	}
	
	static public bool BookIsFixed {
		get {
			return StateManager.GetBool("maus_1_hasBook");
		}
	}

	static public BookTab CurrentTab {
		get {
			return Book.s_currentTab;
		}
		set {
			// Setting the same tab again plays no sound and does not reload pages.
			if(s_currentTab != value) {
				Book.s_currentTab = value;
				
				// The page turn sound plays only while the book is visible, so AutoSelectTab
				// before ShowBook stays silent.
				if(s_bookVisibility == true) {
					AudioManager.PlaySFX(s_instance.m_pageTurnSound);
				}
				UpdateTab();
			}
		}
	}
	
	static public bool NewContent {
		get {
			return s_newContent;
		}
		set {
			s_newContent = value;
			
			// Only NewContent drives the pulse; the per-tab setters merely raise it and never
			// clear it.
			if(value) {
				BookPulser.Go();
			} else {
				BookPulser.Stop();
			}
		}
	}

	static public bool NewJournal {
		get {
			return Book.s_newJournal;
		}
		set {
			Book.s_newJournal = value;
			if(value == true) {
				NewContent = true;
			}
		}
	}
	
	static public bool NewClue {
		get {
			return Book.s_newClue;
		}
		set {
			Book.s_newClue = value;
			if(value == true) {
				NewContent = true;
			}
		}
	}
	
	static public bool NewFlower {
		get {
			return Book.s_newFlower;
		}
		set {
			Book.s_newFlower = value;
			if (value == true)
			{
				NewContent = true;
			}
		}
	}
	
	/// <summary>
	/// The tab is reset while visibility may still be true, so UpdateTab can run once before
	/// HideBook.
	/// </summary>
	static public void ResetAndHide() {
		if(Book.s_instance != null) {
			Debug.Log("Resetting challenge to null.");
			
			// Hide the book.
			CurrentTab = BookTab.JOURNAL;
			CurrentChallenge = null;
			HideBook();
			
			// Reset and clear indicators.
			NewJournal = false;
			NewClue = false;
			NewFlower = false;
			NewContent = false;
		}
	}

	/// <summary>
	/// Maps the transform into 1024x768 GUI space: local units scale by 1.28, x is offset from the
	/// centre, and y is flipped. For example, local (100, 50) gives GUI (640, 320).
	/// </summary>
	static public Matrix4x4 AdjustedMatrix {
		get {
			Vector3 position = Vector3.Scale(s_instance.transform.localPosition, new Vector3(1.28f, 1.28f, 1));
			position.x += 512f;
			position.y = -position.y + 384f;
			
			return SystemGUI.AdjustedMatrix * Matrix4x4.TRS(position,
				Quaternion.identity,
				s_instance.transform.localScale);
		}
	}
	
	/// <summary>
	/// Inverse of AdjustedMatrix's translation: a group covering the full 1024x768 screen, in the
	/// book's scaled space. A zero scale component would divide by zero.
	/// </summary>
	static public Rect GroupRect {
		get {
			// compute the full adjusted matrix here, including position and scale
			// Get the local position and apply pixel coordinates
			Vector3 localPos = Vector3.Scale(s_instance.transform.localPosition, new Vector3(1.28f, 1.28f, 1));
			Vector3 localScale = s_instance.transform.localScale;
			
			// Get the starting point by adjusting the current origin by the local position, which is the new origin for the group
			// note that y position is flipped;
			return new Rect((-512f - localPos.x)/localScale.x,
							 (-384f + localPos.y)/localScale.y,
							 1024f/localScale.x,
							 768f/localScale.y);
		}
	}
	
	/// <summary>
	/// Moves a rect given relative to the screen centre into group coordinates. With scale 1 and
	/// local (100, 50), the rect shifts by (640, 320).
	/// </summary>
	static public Rect AdjustedRect(Rect original) {
		// compute the full adjusted matrix here, including position and scale
		// Get the local position and apply pixel coordinates
		Vector3 localPos = Vector3.Scale(s_instance.transform.localPosition, new Vector3(1.28f, 1.28f, 1));
		Vector3 localScale = s_instance.transform.localScale;
		
		Rect retVal = original;
		
		// Get the starting point by adjusting the current origin by the local position, which is the new origin for the group
		// note that y position is flipped;
		retVal.x += (localPos.x + 512f)/localScale.x;
		retVal.y += (-localPos.y + 384f)/localScale.y;
		
		return retVal;
	}
	
	static public ChallengeNode CurrentChallenge {
		get;
		set;
	}
	
	static public bool OpeningByHintRequest {
		get;
		set;
	}
	
	/// 
	/// Public Class Interface
	///
	
	static public void MapAreaHovered(SpriteUV icon, string textKey) {
		// Update resets the bubble only while this is false; it clears the flag each frame, so the
		// bubble keeps the area only while it is hovered.
		s_instance.m_mapAreaActive = true;

		s_instance.m_mapBubble.SetSpriteUV(icon);
		s_instance.m_bubbleText = LocalText.Get(textKey);
	}
	
	/// <summary>
	/// Pages are shown two at a time, and s_currentPage is the left page index. With 5 pages, the
	/// spreads start at 0, 2 and 4, and 4 &gt;= 3 stops further turns.
	/// </summary>
	static public void NextPage() {
		if(s_currentTab == BookTab.JOURNAL) {
			// Check to see if we're on or past the last page.
			if(s_currentPage >= (s_pageMax - 2)) {
				return;
			} else {
				AudioManager.PlaySFX(s_instance.m_pageTurnSound);
				s_currentPage += 2;
				s_instance.LoadCurrentJournalPage();
			}
		} else {
			// Check to see if we're on or past the last page.
			if( s_currentClue >= (s_clueMax - 2) ) {
				return;
			} else {
				AudioManager.PlaySFX(s_instance.m_pageTurnSound);
				s_currentClue += 2;
				s_instance.LoadCurrentCluePage();
			}
		}
	}

	static public void PrevPage() {
		if(s_currentTab == BookTab.JOURNAL) {
			// Check to see if we're on or past the first page.
			if(s_currentPage <= 1) {
				return;
			} else {
				AudioManager.PlaySFX(s_instance.m_pageTurnSound);
				s_currentPage -= 2;
				s_instance.LoadCurrentJournalPage();
			}
		} else {
			// Check to see if we're on or past the first page.
			if( s_currentClue <= 1 ) {
				return;
			} else {
				AudioManager.PlaySFX(s_instance.m_pageTurnSound);
				s_currentClue -= 2;
				s_instance.LoadCurrentCluePage();
			}
		}
	}
	
	/// <summary>
	/// Recency is taken from the position in the saved list, and only for entries the current state
	/// has already unlocked (Recency &gt;= 0). A name found in neither list is only logged.
	/// </summary>
	static public void LoadOrderingFromArray(string[] data)
	{
		if(s_instance == null)
		{
			Debug.Log("There is no instance of the Book, and the pages are trying to be sorted.");
			return;
		}
		
		// Swap the recency indexes for all the journal entries to match the saved game.
		for(int i = 0; i < data.Length; i++) {
			// Find the journal page in either list and modify it.
			JournalPageData journal = Array.Find<JournalPageData>(s_instance.m_journalPageData, delegate (JournalPageData jp) { return jp.m_prefab.name == data[i]; });
			// Entries still locked keep -1, so a save cannot unlock pages.
			if(journal != null && journal.Recency >= 0) {
				journal.Recency = i;
			}
			
			CluePageData clue = Array.Find<CluePageData>(s_instance.m_cluePageData, delegate (CluePageData cp) { return cp.m_prefab.name == data[i]; });
			if(clue != null && clue.Recency >= 0) {
				clue.Recency = i;
			}
			
			if(clue == null && journal == null) {
				Debug.LogWarning("Saved book ordering " + data[i] + " not valid or in conflict with state");
			}
		}
		
		// Sort everything just in case our information was inaccurate.
		s_instance.SortJournal();
		s_instance.SortClues();
	}
	
	/// <summary>
	/// Journal names come first, then clue names. Only unlocked entries are included, because the
	/// sorts keep the unlocked entries at the front of each array.
	/// </summary>
	static public string[] OrderingToArray() {
		string[] retVal = new string[s_pageMax + s_clueMax];
		
		// Create a current ordering based on recency to save.
		for(int i = 0; i < s_pageMax; i++) {
			retVal[i] = s_instance.m_journalPageData[i].m_prefab.name;
		}
		
		for(int i = 0; i < s_clueMax; i++) {
			retVal[i + s_pageMax] = s_instance.m_cluePageData[i].m_prefab.name;
		}
		
		return retVal;
	}
	
	
	
	/// 
	/// Private Class Interface
	///
	
	static private void HideBook() {
		Book.s_bookVisibility = false;
		// The parent is toggled, so the whole book hierarchy is switched on and off together.
		s_instance.transform.parent.gameObject.SetActiveRecursively(false);
	}
	
	static private void ShowBook() {
		Book.s_bookVisibility = true;
		// The visibility set above lets UpdateTab below run; it returns early unless Open is true.
		s_instance.transform.parent.gameObject.SetActiveRecursively(true);
		// Zoom the book out the whole way
		s_instance.transform.parent.GetComponent<PinchZoom>().ZoomOut();
		
		// indicate no new content
		Book.NewContent = false;
		
		// Update the GUI components to reflect our new settings.
		UpdateTab();
		UpdateHintDisplay();
		UpdateQuestStatus();
		
		// The tutorial popup shows once, and only on screens that are not large; the flag is saved
		// to state straight away.
		if(!DisplayMetrics.LargeScreen)
		{
			if(!StateManager.GetBool(s_instance.m_tutorialCompleteVar))
			{
				PopupMessageDisplay.ShowMessage(s_instance.m_tutorialMessage);
				StateManager.Set(s_instance.m_tutorialCompleteVar, true);
			}
		}
	}
	
	static private void AutoSelectTab() {
		// If the book was opened by hint request, select the map on open.
		if(Book.OpeningByHintRequest == true) {
			CurrentTab = BookTab.MAP;
			Book.OpeningByHintRequest = false;
			return;
		}
		
		// When the book is first opened, automatically select the section with new content.
		if(Book.NewJournal == true) {
			CurrentTab = BookTab.JOURNAL;
		} else if(Book.NewClue == true) {
			CurrentTab = BookTab.CLUES;
		} else if(Book.NewFlower == true) {
			CurrentTab = BookTab.FLOWERS;
		}
		
	}
	
	/// <summary>
	/// Each setter toggles its content and pushes its tab button forward or back along z, so the
	/// active tab draws in front.
	/// </summary>
	static private bool MapShown {
		set {
			s_instance.m_mapItems.SetActiveRecursively(value);
			Transform xform = s_instance.m_mapButton.transform;
			xform.localPosition = new Vector3(xform.localPosition.x, xform.localPosition.y,
				value ? s_instance.m_activeTabZOffset : s_instance.m_inactiveTabZOffset);
		}
	}
	
	static private bool JournalShown {
		set {
			s_instance.m_journalItems.SetActiveRecursively(value);
			Transform xform = s_instance.m_journalButton.transform;
			xform.localPosition = new Vector3(xform.localPosition.x, xform.localPosition.y,
				value ? s_instance.m_activeTabZOffset : s_instance.m_inactiveTabZOffset);
		}
	}
	
	static private bool CluesShown {
		set {
			s_instance.m_clueItems.SetActiveRecursively(value);
			Transform xform = s_instance.m_cluesButton.transform;
			xform.localPosition = new Vector3(xform.localPosition.x, xform.localPosition.y,
				value ? s_instance.m_activeTabZOffset : s_instance.m_inactiveTabZOffset);
		}
	}
	
	static private bool FlowersShown {
		set {
			s_instance.m_flowerItems.SetActiveRecursively(value);
			Transform xform = s_instance.m_flowersButton.transform;
			xform.localPosition = new Vector3(xform.localPosition.x, xform.localPosition.y,
				value ? s_instance.m_activeTabZOffset : s_instance.m_inactiveTabZOffset);
		}
	}
	
	static private void UpdateHintDisplay() {
		
		// Turn the hint elements on or off
		if(CurrentChallenge != null && CurrentChallenge.Complete == false) {
			Debug.Log("turning hint elements ON");
			
			s_instance.m_hintElements.SetActiveRecursively(true);
			
			s_instance.m_hintText.Text = CurrentChallenge.Hint;
		} else {
			Debug.Log("turning hint elements OFF");
			CurrentChallenge = null;
			
			s_instance.m_hintElements.SetActiveRecursively(false);
		}
		
	}
	
	static private void UpdateTab() {
		// Tab content is built only while visible; opening the book calls UpdateTab again.
		if(!Open) {
			return;
		}
		
		switch(s_currentTab) {
		case BookTab.JOURNAL:
			// Turn on only the journal area.
			MapShown = false;
			JournalShown = true;
			CluesShown = false;
			FlowersShown = false;
			
			// Turn off the flicker if it was lit.
			s_instance.m_journalButton.Lit = false;
			// Viewing the tab clears its flag. The lighting pass at the end then skips this tab.
			NewJournal = false;
			
			// Load the current page.
			s_instance.LoadCurrentJournalPage();
			break;
			
		case BookTab.MAP:
			// Turn on only the map.
			MapShown = true;
			JournalShown = false;
			CluesShown = false;
			FlowersShown = false;
			s_instance.m_nextPageButton.SetActiveRecursively(false);
			s_instance.m_prevPageButton.SetActiveRecursively(false);
			break;
			
		case BookTab.CLUES:
			// Turn on only the clue area.
			MapShown = false;
			JournalShown = false;
			CluesShown = true;
			FlowersShown = false;
			
			// Turn off the flicker if it was lit.
			s_instance.m_cluesButton.Lit = false;
			NewClue = false;
			
			s_instance.LoadCurrentCluePage();
			break;
			
		case BookTab.FLOWERS:
			// Turn on only the flower area.
			MapShown = false;
			JournalShown = false;
			CluesShown = false;
			FlowersShown = true;
			
			// Turn off the flicker if it was lit.
			s_instance.m_flowersButton.Lit = false;
			NewFlower = false;

            // A flower shows once its state value reaches 2; OnStateChange raises 2 to 3 after
            // flagging it. This assumes m_flowersVar is at least as long as m_flowers.
            for (int flowerIndex = 0; flowerIndex < s_instance.m_flowers.Length; ++flowerIndex)
            {
                s_instance.m_flowers[flowerIndex].renderer.enabled = (StateManager.GetInt(s_instance.m_flowersVar[flowerIndex]) >= 2);
            }
            s_instance.m_nextPageButton.SetActiveRecursively(false);
            s_instance.m_prevPageButton.SetActiveRecursively(false);
            break;
			
		default:
			Debug.LogError("Book is on an unknown tab.");
			break;
		}
		
		// Other tabs with unseen content keep flickering.
		if(NewJournal) {
			s_instance.m_journalButton.Lit = true;
		}
		
		if(NewClue) {
			s_instance.m_cluesButton.Lit = true;
		}
		
		if(NewFlower) {
			s_instance.m_flowersButton.Lit = true;
		}
	}
	
	static private void UpdateQuestStatus() {
		if(!Open) {
			return;
		}
		
		// m_questIcons must be at least as long as m_questVars.
		for(int i = 0; i < s_instance.m_questVars.Length; i++) {
			if(!StateManager.GetBool(s_instance.m_questVars[i])) {
				s_instance.m_questIcons[i].renderer.enabled = false;
			} else {
				s_instance.m_questIcons[i].renderer.enabled = true;
			}
		}
		
		// The net count of active orbs, which can be negative or exceed the number of orb sprites.
		// The loop clamps the display, but the numerator text does not.
		int orbs = StateManager.GetInt(s_instance.m_orbActiveVar) - StateManager.GetInt(s_instance.m_orbDeactiveVar);
		
		for(int i = 0; i < s_instance.m_orbs.Length; i++) {
			if(i < orbs) {
				s_instance.m_orbs[i].renderer.enabled = true;
			} else {
				s_instance.m_orbs[i].renderer.enabled = false;
			}
		}
		
		s_instance.m_orbCountNumerator.Text = orbs.ToString();
		s_instance.m_orbCountNumerator.Visible = true;
		s_instance.m_orbCountDenominator.Text = "10";
		s_instance.m_orbCountDenominator.Visible = true;
	}
	
	public void OnStateChange() {
		for(int i = 0; i < m_journalPageData.Length; i++) {
			JournalPageData data = m_journalPageData[i];
			
			// An unlocked page that already has a recency keeps it. A newly unlocked page goes to
			// the end (s_pageMax), so it is sorted as the most recent.
			if(!StateManager.GetBool(data.m_var)) {
				data.Recency = -1;
			} else if(data.Recency < 0) {
				data.Recency = s_pageMax;
				
				// Pages restored by loading a save are not flagged as new.
				if (!StateManager.Loading)
				{
					NewJournal = true;
				}
			}
		}
		SortJournal();
		
		for(int i = 0; i < m_cluePageData.Length; i++) {
			CluePageData data = m_cluePageData[i];
			
			// A clue page is unlocked while any of its vars is true. It counts as new only when
			// more vars are true than last time.
			int trues = Array.FindAll<string>(data.m_vars, delegate(string s) { return StateManager.GetBool(s); }).Length;
			if(trues == 0) {
				data.Recency = -1;
			} else if(data.Recency < 0) {
				data.Recency = s_clueMax;
			}
			
			if (!StateManager.Loading)
			{
				if(trues > data.Count)
				{
					NewClue = true;
				}
			}
			data.Count = trues;
		}
		SortClues();

		// Flower vars flag to show new flower content
        for (int i = 0; i < m_flowersVar.Length; ++i)
        {
            // The value 2 means not yet announced; 3 marks it as announced, so later state changes
            // do not flag it again.
            if (StateManager.GetInt(m_flowersVar[i]) == 2)
            {
                NewFlower = true;
                StateManager.Set(m_flowersVar[i], 3);
            }
        }
	}
	
	void Awake() {
		if(s_instance != null) {
			Debug.LogWarning("Multiple instances of Book singleton.");
		} else {
			// A duplicate still subscribes below, but all static calls go to the first instance.
			s_instance = this;
		}
		
		// subscribe to this object
		foreach(JournalPageData data in m_journalPageData) {
			StateManager.Subscribe(data.m_var, this);
		}
        foreach (string varName in m_flowersVar)
        {
            StateManager.Subscribe(varName, this);
        }
		foreach(CluePageData data in m_cluePageData) {
			foreach(string s in data.m_vars) {
				StateManager.Subscribe(s, this);
			}
		}
		
		UserProfile.RegisterData(this);
	}
	
	// Use this for initialization
	void Start () {
		// Builds the initial ordering from current state once every Awake has run.
		OnStateChange();
	}
	
	// Update is called once per frame
	void Update () {
		if(m_mapAreaActive) {
			m_mapAreaActive = false;
		} else {
			// The bubble falls back to the default icon and empty text.
			m_mapBubble.SetSpriteUV(m_mapBubbleDefaultUV);
			m_bubbleText = "";
		}
	}
	
	void OnGUI() {
		if(CurrentTab == BookTab.MAP) {
			GUI.skin = m_guiSkin;
			
			// The matrix, group and label all use the same transform mapping, so the label follows
			// the book's position and zoom.
			GUI.matrix = AdjustedMatrix;
			
			GUI.BeginGroup(GroupRect);

			// Now draw text for the objects over the top.
			GUI.Label(AdjustedRect(m_mapLabelRect), m_bubbleText, m_mapLabelStyle);
			
		    GUI.EndGroup();
		}
	}
	
	protected void SortJournal() {
		
		// Create an array to sort for the recency information.
		Array.Sort<JournalPageData>(m_journalPageData, delegate(JournalPageData a, JournalPageData b) {
			if(a.Recency < 0) {
				if(b.Recency < 0) {
					return 0;
				} else {
					return 1;
				}
			} else if(b.Recency < 0) {
				return -1;
			} else if(a.Recency == b.Recency) {
				return a.m_tiebreaker.CompareTo(b.m_tiebreaker);
			} else {
				return a.Recency.CompareTo(b.Recency);
			}
		});
		
		// Renumbers unlocked entries to 0..n-1 so indices match array positions. The loop stops at
		// the first locked entry, which relies on the sort.
		s_pageMax = 0;
		foreach(JournalPageData data in m_journalPageData) {
			if(data.Recency >= 0) {
				data.Recency = s_pageMax;
				s_pageMax++;
			} else {
				break;
			}
		}
		
		// Always starts on the last spread. With 5 pages the left page is 4, and with 6 it is also
		// 4. With 0 pages the index is -2, so nothing loads.
		if(s_pageMax % 2 != 0) {
			s_currentPage = s_pageMax - 1;
		} else {
			s_currentPage = s_pageMax - 2;
		}
	}
	
	protected void SortClues() {
		// Create an array to sort for the recency information.
		Array.Sort<CluePageData>(m_cluePageData, delegate(CluePageData a, CluePageData b) {
			if(a.Recency < 0) {
				if(b.Recency < 0) {
					return 0;
				} else {
					return 1;
				}
			} else if(b.Recency < 0) {
				return -1;
			} else if(a.Recency == b.Recency) {
				return a.m_tiebreaker.CompareTo(b.m_tiebreaker);
			} else {
				return a.Recency.CompareTo(b.Recency);
			}
		});
		
		s_clueMax = 0;
		foreach(CluePageData data in m_cluePageData) {
			if(data.Recency >= 0) {
				data.Recency = s_clueMax;
				s_clueMax++;
			} else {
				break;
			}
		}
		
		if(s_clueMax % 2 != 0) {
			s_currentClue = s_clueMax - 1;
		} else {
			s_currentClue = s_clueMax - 2;
		}
	}
	
	/// <summary>
	/// m_leftPage and m_rightPage are static and shared with the clue tab, so switching tabs
	/// destroys the other tab's pages.
	/// </summary>
	protected void LoadCurrentJournalPage() {
		// Destroy the old pages if they're instantiated.
		if(m_leftPage) {
			Destroy(m_leftPage);
		}
		if(m_rightPage) {
			Destroy(m_rightPage);
		}
		
		// Store the scale and position for later.
		Vector3 scale = transform.localScale;
		Vector3 position = transform.localPosition;
		
		// Reset position and scale to identity for instantiation.
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// Instantiate new pages if there are any, as children of the
		// journal group.
		if(s_currentPage >= 0 &&
			s_currentPage < s_pageMax) {
			m_leftPage = (GameObject)Instantiate(m_journalPageData[s_currentPage].m_prefab, Vector3.zero, Quaternion.identity);
			
			m_leftPage.transform.parent = m_journalItems.transform;
		}
		
		if(s_currentPage >= 0 &&
			s_currentPage + 1 < s_pageMax) {
			m_rightPage = (GameObject)Instantiate(m_journalPageData[s_currentPage + 1].m_prefab, Vector3.zero, Quaternion.identity);

			m_rightPage.transform.parent = m_journalItems.transform;
			
			// Offset all the children of the right page if they're JournalPage objects.
			foreach(JournalPage child in m_rightPage.GetComponentsInChildren<JournalPage>()) {
				child.Offset(m_rightPageOffset);
			}
		}
		
		// Restore scale and position.
		transform.localPosition = position;
		transform.localScale = scale;
		
		// Update page navigation arrows.
		if(s_currentPage < (s_pageMax - 2)) {
			m_nextPageButton.SetActiveRecursively(true);
		} else {
			m_nextPageButton.SetActiveRecursively(false);
		}
		
		if(s_currentPage > 1) {
			m_prevPageButton.SetActiveRecursively(true);
		} else {
			m_prevPageButton.SetActiveRecursively(false);
		}
		
	}
	
	/// <summary>
	/// Mirrors LoadCurrentJournalPage, using the clue index and clue group.
	/// </summary>
	protected void LoadCurrentCluePage() {
		// Destroy the old pages if they're instantiated.
		if(m_leftPage) {
			Destroy(m_leftPage);
		}
		if(m_rightPage) {
			Destroy(m_rightPage);
		}
		
		// Store the scale and position for later.
		Vector3 scale = transform.localScale;
		Vector3 position = transform.localPosition;
		
		// Reset position and scale to identity for instantiation.
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// Instantiate new pages if there are any, as children of the
		// clue group.
		if(s_currentClue >= 0 &&
			s_currentClue < s_clueMax) {
			m_leftPage = (GameObject)Instantiate(m_cluePageData[s_currentClue].m_prefab, Vector3.zero, Quaternion.identity);
			
			m_leftPage.transform.parent = m_clueItems.transform;
		}
		
		if(s_currentClue >= 0 &&
			(s_currentClue + 1) < s_clueMax) {
			m_rightPage = (GameObject)Instantiate(m_cluePageData[s_currentClue + 1].m_prefab, Vector3.zero, Quaternion.identity);

			m_rightPage.transform.parent = m_clueItems.transform;
			
			// Offset all the children of the right page if they're CluePage objects.
			foreach(CluePage child in m_rightPage.GetComponentsInChildren<CluePage>()) {
				child.Offset(m_rightPageOffset);
			}
		}
		
		// Restore scale and position.
		transform.localPosition = position;
		transform.localScale = scale;
		
		// Update page navigation arrows.
		if(s_currentClue < (s_clueMax - 2)) {
			m_nextPageButton.SetActiveRecursively(true);
		} else {
			m_nextPageButton.SetActiveRecursively(false);
		}
		
		if(s_currentClue > 1) {
			m_prevPageButton.SetActiveRecursively(true);
		} else {
			m_prevPageButton.SetActiveRecursively(false);
		}
	}
	
	#region IProfileData
	public string FileName
	{
		// The profile file name. Changing it would orphan existing saves.
		get { return "journal"; }
	}
	
	public string[] SaveToStrings()
	{
		return OrderingToArray();
	}
	
	public void LoadFromStrings(string[] strings)
	{
		// Hides the book and clears flags before restoring the order, so a loaded profile opens
		// clean.
		ResetAndHide();
		LoadOrderingFromArray(strings);
	}
	
	#endregion
	
}

[System.Serializable]
public class JournalPageData {
	public GameObject m_prefab;
	public string m_var;
	public int m_tiebreaker;
	
	/// <summary>
	/// -1 means locked. Any value &gt;= 0 is the position in display order after sorting.
	/// </summary>
	protected int m_recency = -1;
	public int Recency {
		get {
			return m_recency;
		}
		set {
			m_recency = value;
		}
	}
}

[System.Serializable]
public class CluePageData {
	public GameObject m_prefab;
	public string[] m_vars;
	public int m_tiebreaker;
	
	/// <summary>
	/// The number of true vars at the last state change, used to detect newly found clues.
	/// </summary>
	protected int m_count;
	protected int m_recency = -1;
	public int Recency {
		get {
			return m_recency;
		}
		set {
			m_recency = value;
		}
	}
	public int Count {
		get {
			return m_count;
		}
		set {
			m_count = value;
		}
	}
}
