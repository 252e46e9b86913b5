/*
 * Runs the title and pause menus with immediate-mode GUI: a static mode state machine picks which
 * panel OnGUI draws, and each panel changes screens by assigning CurrentMode. Assigning a new mode
 * shows or hides ads, adjusts the fullscreen dim overlay and starts a coroutine that fades the old
 * panel out, swaps the displayed mode and fades the new one in, so the logical and displayed modes
 * differ during a transition. Profile names come from a Java keyboard manager that is given this
 * object's name and "CommitName" in Awake, and the next OnGUI pass validates the name and creates
 * the profile. Panels are laid out on a 1024x768 canvas that AdjustedMatrix scales to the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class SystemGUI : MonoBehaviour
{
	[Localizable]public const string kWelcomeKey = "Welcome,";
	[Localizable]public const string kChangeProfileKey = "Not you?";
	[Localizable]public const string kPlayButtonKey = "Play";
	[Localizable]public const string kOptionsKey = "Options";
	[Localizable]public const string kFullVersionKey = "Unlock Full Game";
	[Localizable]public const string kSupportKey = "Support";
	[Localizable]public const string kCreditsButtonKey = "Credits";
	[Localizable]public const string kMoreButtonKey = "More";
	[Localizable]public const string kMoreGamesButtonKey = "Free Games";
	[Localizable]public const string kBackButtonKey = "Back";
	[Localizable]public const string kExitKey = "Exit";
	[Localizable]public const string kChooseProfileInstructionsKey = "Choose a Profile";
	[Localizable]public const string kNewProfileKey = "New Profile";
	[Localizable]public const string kCancelKey = "Cancel";
	[Localizable]public const string kDeleteQueryKey = "Are you sure you want to delete this profile?";
	[Localizable]public const string kDeleteConfirmKey = "Yes, delete";
	[Localizable]public const string kDeleteCancelKey = "No, don't delete";
	[Localizable]public const string kEnterNameKey = "What is your Name?";
	[Localizable]public const string kNameFailedKey = "Please choose a different name.";
	[Localizable]public const string kOkKey = "Ok";
	[Localizable]public const string kMusicVolumeKey = "Music Volume";
	[Localizable]public const string kVoiceVolumeKey = "Voice Volume";
	[Localizable]public const string kEffectsVolumeKey = "Effects Volume";
	[Localizable]public const string kFullscreenKey = "Fullscreen";
	[Localizable]public const string kResumeKey = "Resume Game";
	[Localizable]public const string kExitToTitleKey = "Exit to Title";
	[Localizable]public const string kTellAFriendText = "Tell a Friend";
	[Localizable]public const string kCopyrightKey = "© 2011 Silverback, © 2011 Veltalia Games Publishing";
	[Localizable]public const string kBigFishCopyrightKey = "Big Fish Games and the Big Fish Games logo are trademarks of Big Fish Games, Inc.";
	[Localizable]public const string kProfileNeedsFullGameErrorKey = "You must unlock the full version to continue playing this profile.";
	protected const string kJavaKeyboardManagerClass = "com.torreno.primate.ForcedKeyboardManager";
	/// <summary>
	/// Built once by VersionString and then reused.
	/// </summary>
	protected static string m_versionString = null;
	/// <summary>
	/// Created on first use by JavaKeyboardManager.
	/// </summary>
	protected static AndroidJavaClass m_javaKeyboardManager = null;
	
	public GUISkin m_guiSkin;
	public Rect m_mainMenuRect, m_welcomeRect, m_versionRect;
	public float m_profilesWidth, m_newProfileWidth, m_settingWidth, m_inGameWidth;
	/// <summary>
	/// m_maxProfiles caps the rows drawn in the profile list and decides whether New Profile is
	/// offered; m_maxCharLength is handed to the keyboard manager in Awake and also caps
	/// LiveSanitize.
	/// </summary>
	public int m_maxProfiles = 5, m_maxCharLength = 18;
	/// <summary>
	/// Seconds for each half of a panel transition and for the dim overlay fade; at zero the
	/// coroutine swaps the displayed mode before its first yield, so panels change at once.
	/// </summary>
	public float guiTransitionDuration;
	public string m_welcomeWindowStyle = "box";
	public string m_startScene = "Ascent_NewGame";
	public string m_creditsScene = "Credits";
	public string m_titleSceneName;
	public Collider inputBlocker;
	public float m_mainMenuButtonWidth = 300f;
	
	public OptionBool m_isFullVersion;
	
	//-----Singleton pattern
	static SystemGUI s_instance = null;
	
	//-----State keeping
	static SystemGUIMode s_currentMode_l;
	/// <summary>
	/// s_currentMode_l (read through CurrentMode) changes as soon as a mode is assigned, while
	/// s_currentMode_a is the panel OnGUI draws and only changes halfway through
	/// TransitionToCoroutine.
	/// </summary>
	static SystemGUIMode s_currentMode_a;
	/// <summary>
	/// Where the Settings Ok button returns to: MAIN when opened from the title menu, INGAME when
	/// opened from the pause menu.
	/// </summary>
	static SystemGUIMode s_settingsReturnsTo = SystemGUIMode.MAIN;
	static string s_typedName = string.Empty;
	static bool s_invalidNotification;
	/// <summary>
	/// Blocks further profile creation after a success or cancel until OpenMakeNewDialog clears it,
	/// so a late CommitName cannot create a second profile.
	/// </summary>
	static bool s_disallowProfileCreation;
	static UserProfile s_profileToDelete;
	/// <summary>
	/// Set when the very first profile is made, hiding Cancel on the create dialog; cleared
	/// whenever the profile list is drawn.
	/// </summary>
	static bool s_justCreatedFirstProfile;
	
	static bool s_guiTransitioning;
	/// <summary>
	/// 1 means the panel is fully shown and 0 fully faded out; OnGUI uses it for both alpha and a
	/// vertical slide.
	/// </summary>
	static float s_guiFadeParam;
	
	/// <summary>
	/// Set by CommitName and consumed by the next OnGUI_MakeNew pass, which always clears it.
	/// </summary>
	protected static bool m_acceptName;

	static UserProfile s_profileToLoad;
	
	protected static bool m_waitingForNewsletter;

	protected static string VersionString
	{
		get
		{
			if (m_versionString == null)
			{
				// Product name on one line, then the target name and revision in parentheses on
				// the next.
				m_versionString = string.Format("{0}\n({1} r{2})",
					VersionInfo.ProductName,
					VersionInfo.TargetName,
					VersionInfo.Revision);
			}
			return m_versionString;
		}
	}

	protected static AndroidJavaClass JavaKeyboardManager
	{
		get
		{
			if (m_javaKeyboardManager == null)
			{
				m_javaKeyboardManager = new AndroidJavaClass(kJavaKeyboardManagerClass);
			}
			return m_javaKeyboardManager;
		}
	}

	protected static string AndroidKeyboardText
	{
		get
		{
			// Queried on every call, so OnGUI_MakeNew shows the keyboard's current text live on
			// each GUI pass.
			return JavaKeyboardManager.CallStatic<string>("GetText");
		}
	}
	
	public static bool IsOpen { 
		get { 
			// Uses the displayed mode, so the menu counts as open until a fade to OFF has
			// finished.
			return s_currentMode_a != SystemGUIMode.OFF; 
		} 
	}
	
	static SystemGUIMode CurrentMode {
		get {
			return s_currentMode_l;
		}
		set {
			// Assigning the mode already current returns without side effects, so no transition
			// restarts.
			if(value != s_currentMode_l)
			{
				if (BFGLibSettings.EnableBFGLib)
				{
					// Ads show only on the main and More panels and are hidden for every other
					// mode.
					if(value == SystemGUIMode.MAIN || value == SystemGUIMode.MORE)
					{
						BFGLib.ShowAds();
					}
					else
					{
						BFGLib.HideAds();
					}
					Debug.Log("Ads handled");
				}
				
				if(s_instance != null)
				{
					// Leaving the pause menu clears the dark overlay, and opening it over the game
					// dims the screen to 0.4.
					if(s_currentMode_l == SystemGUIMode.INGAME && value == SystemGUIMode.OFF)
					{
						FullscreenFader.FadeCustom(0f, s_instance.guiTransitionDuration, Color.black);
					}
					else if(s_currentMode_l == SystemGUIMode.OFF && value == SystemGUIMode.INGAME)
					{
						FullscreenFader.FadeCustom(0.4f, s_instance.guiTransitionDuration, Color.black);
					}
				}
				if (value == SystemGUIMode.MAKENEW)
				{
					// Entering the create-profile panel starts a fresh keyboard entry.
					JavaKeyboardManager.CallStatic("NewEntry");
				}
				// The logical mode is stored before the transition starts, so later reads of
				// CurrentMode in the same frame already see the new value.
				s_currentMode_l = value;
				TransitionTo(value);
			}
		}
	}
	
	public static Vector2 ResolutionRatio 
	{
		get
		{
			if (ScreenLetterboxed) {
				float uniform = Mathf.Min(Screen.width/1024f, Screen.height/768f);
				return new Vector2(uniform, uniform);
			}
			// Non-uniform scale to the 1024x768 canvas: a 1280x800 screen gives (1.25, 1.0417).
			return new Vector2(Screen.width/1024f, Screen.height/768f);
		}
	}

	public static bool ScreenLetterboxed {
		get {
			return false;
		}
	}

	public static Vector2 GUIOrigin {
		get {
			if (ScreenLetterboxed) {
				// Centres the uniformly scaled canvas: on 1280x800 the scale is 1.0417, the canvas
				// becomes about 1066.7x800, and the origin is about (106.7, 0).
				return (new Vector2(Screen.width,Screen.height) - Vector2.Scale(new Vector2(1024f, 768f), ResolutionRatio))/2f;
			}
			return Vector2.zero;
		}
	}

	public static Matrix4x4 AdjustedMatrix {
		get {
			// Adding Vector3.forward sets the z scale to 1 instead of 0, so the matrix stays
			// invertible.
			return Matrix4x4.TRS((Vector3)GUIOrigin, Quaternion.identity, (Vector3)ResolutionRatio + Vector3.forward);
		}
	}
	
	public static void StartMainMenu()
	{
		// Needs the singleton set in Awake before it is called.
		s_instance.StartCoroutine(StartMainMenuCoroutine());
	}
	
	public static string InstanceName {
		get {
			if(s_instance){
				return s_instance.name;
			}else{
				Debug.Log("No instance yet; Returning empty name");
				return string.Empty;
			}
		}
	}
	
	protected static IEnumerator StartMainMenuCoroutine()
	{
		// The menu is not opened until the sideloader coroutine has finished.
		yield return Sideloader.SideloadIfNecessary();
		if (BFGLibSettings.EnableBFGLib)
		{
			BFGLib.FlurryEvent("Opened Main Menu");
		}
		s_settingsReturnsTo = SystemGUIMode.MAIN;
		// With no profiles the player goes straight to naming one.
		if (ProfileManager.Profiles.Length == 0) {
			OpenMakeNewDialog();
		}else
		{
			CurrentMode = SystemGUIMode.MAIN;
		}
	}
	
	public static void StartInGameMenu()
	{
		s_settingsReturnsTo = SystemGUIMode.INGAME;
		CurrentMode = SystemGUIMode.INGAME;
	}
	
	public static SystemGUIMode GetCurrentMode()
	{
		return CurrentMode;
	}
	
	public static string GetTitleSceneName()
	{
		return s_instance.m_titleSceneName;
	}
	
	public static UserProfile ProfileToLoad {
		get {
			return s_profileToLoad;
		}
		set
		{
			s_profileToLoad = value;
			if (value != null)
			{
				// Records the chosen profile's name in last.txt in the profiles folder; assigning
				// null clears the selection without touching the file.
				File.WriteAllText(ProfileManager.ProfilesPath + "last.txt", value.Name);
			}
		}
	}
	
	static void TransitionTo(SystemGUIMode newMode)
	{
		if(s_instance != null)
		{
			Debug.Log("Transitioning to " + newMode);
			s_instance.StartCoroutine(s_instance.TransitionToCoroutine(newMode));
		}
		else
		{
			// Without an instance there is no coroutine to run, so the displayed mode switches
			// immediately.
			s_currentMode_a = newMode;
		}
	}
	
	static bool Validate(string s) {
		// Rejects empty and whitespace-only names: "   " fails, " a" passes.
		return !Regex.IsMatch(s, @"^\s*$");
	}
	
	static string LiveSanitize(string s) {
		// Truncates to m_maxCharLength: a 20-character entry with the default 18 keeps the first
		// 18 characters; a lone space becomes empty.
		s = s.Substring(0, Mathf.Min(s.Length, s_instance.m_maxCharLength));
		if (s == " ")
			s = string.Empty;
		
		return s;
	}
	
	static void OpenMakeNewDialog() {
		s_disallowProfileCreation = false;
		s_invalidNotification = false;
		CurrentMode = SystemGUIMode.MAKENEW;
	}
	
	public static Rect CenteredRectFromSize(Vector2 size)
	{
		// Centres a box on the 1024x768 canvas: a width of 400 and height of 768 give x = 312, y =
		// 0.
		return new Rect((1024f - size.x)/2f, (768f - size.y)/2f, size.x, size.y);
	}
	
	public static void StartFlexibleCenteredBox(float width)
	{
		GUILayout.BeginArea(CenteredRectFromSize(new Vector2(width, 768)));
		GUILayout.FlexibleSpace();
		// Must be closed by EndFlexibleCenteredBox or a matching EndVertical and EndArea in the
		// same GUI pass.
		GUILayout.BeginVertical(s_instance.m_guiSkin.box);
	}
	
	public static void EndFlexibleCenteredBox()
	{
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
	
	void NotifyInvalid()
	{
		Debug.Log("SystemGUI.NotifyInvalid()");
		// Restarts keyboard entry so the player can type again, and shows the failure label until
		// a profile is created or the dialog is reopened.
		JavaKeyboardManager.CallStatic("NewEntry");
		s_invalidNotification = true;
	}
	
	/// <summary>
	/// Fades out, swaps the displayed panel, then fades in: with a duration of 0.5, the fade
	/// parameter is 0.5 after 0.25 seconds and the swap happens at 0.5 seconds.
	/// </summary>
	IEnumerator TransitionToCoroutine(SystemGUIMode newMode)
	{
		s_guiTransitioning = true;
		for(float i = 0f; i < guiTransitionDuration; i+=Time.deltaTime)
		{
			s_guiFadeParam = Mathf.Lerp(1f, 0f, i/guiTransitionDuration);
			yield return 1;
		}
		s_currentMode_a = newMode;
		for(float i = 0; i < guiTransitionDuration; i+=Time.deltaTime)
		{
			s_guiFadeParam = Mathf.Lerp(0f, 1f, i/guiTransitionDuration);
			yield return 1;
		}
		s_guiFadeParam = 1f;
		s_guiTransitioning = false;
	}
	
	Color GetGUIColour()
	{
		if(s_guiTransitioning)
		{
			// Doubling the fade parameter keeps alpha at or above 1 until the parameter drops
			// below 0.5.
			return new Color(1, 1, 1, s_guiFadeParam*2);
		}
		else
		{
			return Color.white;
		}
	}
	
	public void ShowRatingTeaser(string unusedParam)
	{
		// The menu closes only when the teaser actually appears.
		if (RatingTeaser.ShowTeaser())
		{
			CurrentMode = SystemGUIMode.OFF;
		}
	}

	//-----MonoBehaviour Methods
	
	void Awake()
	{
		// Only the first instance becomes the singleton; later ones log a warning and stay inert.
		if(s_instance != null)
		{
			Debug.LogWarning("Multiple instances of SystemGUI singleton");
		}
		else
		{
			s_instance = this;
			// The rename must come first, because the new name is what gets passed to the keyboard
			// manager.
			gameObject.name = " " + GetType().ToString();
			// Gives the Java side the length limit, this object's name and the CommitName callback
			// name.
			JavaKeyboardManager.CallStatic("Start", m_maxCharLength, name, "CommitName");
		}
	}
	
	void Start()
	{
		// Keeps the already selected profile when there is no current one; either way the setter
		// rewrites last.txt.
		ProfileToLoad = ProfileManager.CurrentProfile ?? ProfileToLoad;
		GameSettings.SaveSettings();
	}
	
	protected void Update () {
		// Escape opens the pause menu only while the game GUI is visible and interactive and no
		// skippable lockout is active.
		if (GameGUIManager.Visible && GameGUIManager.Interactive &&
			!SkippableLockout.Active() && Input.GetKeyDown(KeyCode.Escape)) {
			StartInGameMenu();
		}
	}

	void OnGUI()
	{
		// Follows the logical mode, so input to the scene is blocked as soon as a menu is
		// requested, before its fade-in.
		inputBlocker.gameObject.active = s_currentMode_l != SystemGUIMode.OFF;

		if(!IsOpen)
		{
			return;
		}
		GUI.skin = m_guiSkin;
		GUI.enabled = !s_guiTransitioning;
		GUI.color = GetGUIColour();
		// The slide offset is added in screen units after canvas scaling: at a fade parameter of
		// 0.5 the panel sits 5 units lower.
		GUI.matrix = Matrix4x4.TRS(Vector3.up*10f*(1f - s_guiFadeParam), Quaternion.identity, Vector3.one) * AdjustedMatrix; 
		
		// This runs every frame: any other state with no profiles forces the create-profile dialog, and
		// a main menu with no selected profile switches straight to the profile list, with no
		// fade.
		if (ProfileManager.Profiles.Length== 0 && CurrentMode != SystemGUIMode.MAKENEW) {
			OpenMakeNewDialog();
		}
		else if (ProfileToLoad == null && CurrentMode == SystemGUIMode.MAIN) {
			s_currentMode_l = s_currentMode_a = SystemGUIMode.PROFILES;
		}
		
		// Draws by the displayed mode, so the old panel keeps drawing while it fades out.
		switch(s_currentMode_a)
		{
			case SystemGUIMode.MAIN:
				OnGUI_Main(); break;
			case SystemGUIMode.PROFILES:
				OnGUI_Profiles(); break;
			case SystemGUIMode.CONFIRMDELETE:
				OnGUI_ConfirmDelete(); break;
			case SystemGUIMode.MAKENEW:
				OnGUI_MakeNew(); break;
			case SystemGUIMode.SETTINGS:
				OnGUI_Settings(); break;
			case SystemGUIMode.INGAME:
				OnGUI_InGame(); break;
			case SystemGUIMode.MORE:
				OnGUI_More(); break;
			case SystemGUIMode.PROFILENEEDSFULLGAME:
				OnGUI_ProfileRequiresFullGameError(); break;
		}
	}

	void OnGUI_Main() 
	{
		GUILayout.BeginArea(m_welcomeRect, m_guiSkin.GetStyle(m_welcomeWindowStyle));
		GUILayout.Label(LocalText.Get(kWelcomeKey));
		if (ProfileToLoad != null) {
			GUILayout.Label(ProfileToLoad.Name);
		}
		else {
			// Fallback label for when no profile is selected.
			GUILayout.Label("Player");
		}
		if (GUILayout.Button(LocalText.Get(kChangeProfileKey)))
		{
			CurrentMode = SystemGUIMode.PROFILES;
		}
		GUILayout.EndArea();
		
		GUILayout.BeginArea(m_mainMenuRect);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUILayout.Width(m_mainMenuButtonWidth));
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(LocalText.Get(kPlayButtonKey)))
		{
			//Start game in progress, or begin new one.
			CurrentMode = SystemGUIMode.OFF;
			if (BFGLibSettings.EnableBFGLib)
			{
				BFGLib.HideAds();
			}
			// The profile is made current before its full-game flag and saved location are read.
			ProfileManager.SetCurrentProfile(ProfileToLoad);

			bool fullGameRequired = StateManager.GetBool("profile_fullGameRequired");
			if (fullGameRequired && !m_isFullVersion.Value) 
			{
				CurrentMode = SystemGUIMode.PROFILENEEDSFULLGAME;
			} 
			else 
			{
				string scene = StateManager.GetString("profile_currentLocation");
				// An empty stored location means a new game, which starts at m_startScene.
				if (scene == string.Empty)
				{
					SceneLoader.LoadSceneThroughBlack(m_startScene);
				}
				else 
				{
					SceneLoader.LoadSceneThroughBlack(scene);
				}
			}
		}
		if (GUILayout.Button(LocalText.Get(kOptionsKey))) {
			CurrentMode = SystemGUIMode.SETTINGS;
		}
		if (GUILayout.Button(LocalText.Get(kCreditsButtonKey)))
		{
			//View Credits Page
			CurrentMode = SystemGUIMode.OFF;
			if (BFGLibSettings.EnableBFGLib)
			{
				BFGLib.HideAds();
			}
			SceneLoader.LoadSceneThroughBlack(m_creditsScene);
		}
		// The full-version check comes first, so this button is not even drawn in the full
		// version.
		if(!m_isFullVersion.Value && GUILayout.Button(LocalText.Get(kFullVersionKey)))
		{
			CurrentMode = SystemGUIMode.OFF;
			FullVersionUpgrade.NextSceneName = FullVersionUpgrade.TitleSceneName;
			SceneLoader.LoadSceneThroughWhite(FullVersionUpgrade.PayWallSceneName);
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	void OnGUI_More()
	{
		GUILayout.BeginArea(m_mainMenuRect);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(GUILayout.Width(m_mainMenuButtonWidth));
		GUILayout.FlexibleSpace();

		if (GUILayout.Button(LocalText.Get(kBackButtonKey))) {
			CurrentMode = SystemGUIMode.MAIN;
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	void OnGUI_Profiles()
	{
		s_justCreatedFirstProfile = false;
		
		GUILayout.BeginArea(CenteredRectFromSize(new Vector2(m_profilesWidth, 768f)));
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical(s_instance.m_guiSkin.box);
		
		GUILayout.Label(LocalText.Get(kChooseProfileInstructionsKey));
		
		UserProfile[] profs = ProfileManager.Profiles;
		// At most m_maxProfiles rows are drawn even if more profiles exist.
		for (int i = 0; i < Mathf.Min(profs.Length, m_maxProfiles); i++) 
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(profs[i].Name))
			{
				ProfileToLoad = profs[i];
				CurrentMode = SystemGUIMode.MAIN;
			}
			
			if (GUILayout.Button("", m_guiSkin.GetStyle("DeleteButton")))
			{
				s_profileToDelete = profs[i];
				CurrentMode = SystemGUIMode.CONFIRMDELETE;
			}
			GUILayout.EndHorizontal();
		}
		
		// With 5 profiles and the default limit of 5, New Profile is not offered.
		if (profs.Length < m_maxProfiles)
		{
			GUILayout.Space(50);
			if (GUILayout.Button(LocalText.Get(kNewProfileKey))) 
			{
				OpenMakeNewDialog();			
			}
		}
		
		// Cancel appears only when a profile is already selected; otherwise the player must pick
		// one.
		if (ProfileToLoad != null && GUILayout.Button(LocalText.Get(kCancelKey))) 
		{
			CurrentMode = SystemGUIMode.MAIN;
		}
		
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		
		
		GUILayout.FlexibleSpace();
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
	}
	
	void OnGUI_ConfirmDelete()
	{
		// Nothing to confirm, so the dialog falls back to the list.
		if (s_profileToDelete == null)
		{
			CurrentMode = SystemGUIMode.PROFILES;
			return;
		}
		
		StartFlexibleCenteredBox(m_profilesWidth);
		
		GUILayout.Label(LocalText.Get(kDeleteQueryKey));
		GUI.color = Color.red;
		GUILayout.Label(s_profileToDelete.Name);
		// Restores the fade colour after the name is drawn in red, so later controls keep the
		// transition alpha.
		GUI.color = GetGUIColour();
		
		if (GUILayout.Button(LocalText.Get(kDeleteConfirmKey)))
		{
			// Clears the selection if it is the profile being deleted, so OnGUI then sends the
			// main menu to the profile list.
			if (s_profileToDelete == ProfileToLoad)
			{
				ProfileToLoad = null;
			}
			s_profileToDelete.Delete();
			CurrentMode = SystemGUIMode.PROFILES;
		}
		
		if (GUILayout.Button(LocalText.Get(kDeleteCancelKey))) {
			CurrentMode = SystemGUIMode.PROFILES;
		}
		EndFlexibleCenteredBox();
	}
	
	void OnGUI_MakeNew()
	{
		StartFlexibleCenteredBox(m_newProfileWidth);
		
		GUILayout.Label(LocalText.Get(kEnterNameKey));
		// A label in text-field style: the name is typed in the keyboard manager, not in this GUI.
		GUILayout.Label(AndroidKeyboardText, GUI.skin.textField, GUILayout.Height(50));
		if (s_invalidNotification)
		{
			GUILayout.Label(LocalText.Get(kNameFailedKey));
		}
		// Handles a commit only once, since a success or cancel sets s_disallowProfileCreation.
		if(m_acceptName && !s_disallowProfileCreation) 
		{
			if (Validate(s_typedName)) {
				Debug.Log ("Creating new profile: " + s_typedName);
				UserProfile userProfile = ProfileManager.CreateProfile(s_typedName);
				// A null result means the manager refused the name, and the player is asked for
				// another one.
				if (userProfile == null)
				{
					NotifyInvalid();
					Debug.Log ("Invalid name; no profile created");
				}
				else {
					Debug.Log ("Profile created.");
					// A count of one means this was the first profile, which keeps Cancel hidden.
					if (ProfileManager.Profiles.Length == 1) 
					{
						s_justCreatedFirstProfile = true;
					}
					
					ProfileToLoad = userProfile;
					s_invalidNotification = false;
					s_disallowProfileCreation = true;
					s_typedName = string.Empty;
					CurrentMode = SystemGUIMode.MAIN;

				}
			}else{
				Debug.Log ("Invalid name; profile creation not attempted");
				NotifyInvalid ();
			}
		}
		// Cancel needs an existing profile to return to and is hidden straight after the first one
		// is created.
		if(ProfileManager.Profiles.Length > 0 && !s_justCreatedFirstProfile && GUILayout.Button(LocalText.Get(kCancelKey)))
		{
			s_disallowProfileCreation = true;
			JavaKeyboardManager.CallStatic("DismissEntry");
			CurrentMode = SystemGUIMode.PROFILES;
		}
		GUILayout.Space(10f);
		
		GUILayout.EndVertical();
		GUILayout.Space(300f);
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();

		// An invisible full-screen button drawn after the dialog, so a tap that no other control
		// takes restarts keyboard entry.
		if(GUI.Button(new Rect(0,0,Screen.width, Screen.height), 
			string.Empty, 
			GUIStyle.none)) {
			Debug.Log("Giant button pushed!");
			JavaKeyboardManager.CallStatic("NewEntry");
		}

		// Cleared on every pass, so a commit is acted on by at most one pass, even when creation
		// is blocked.
		m_acceptName = false;
	}
	
	/// <summary>
	/// Only stores the text; OnGUI_MakeNew validates it and creates the profile on its next pass.
	/// </summary>
	public void CommitName(string name) {
		s_typedName = name;
		m_acceptName = true;
	}
	
	void OnGUI_Settings()
	{
		StartFlexibleCenteredBox(m_settingWidth);
		GUILayout.Label(LocalText.Get(kOptionsKey));
		
		GUILayout.Space(35);
		
		GUILayout.Label(LocalText.Get(kMusicVolumeKey));
		AudioManager.BGMVolume = GUILayout.HorizontalSlider(AudioManager.BGMVolume, 0, 1f);
		GUILayout.Label(LocalText.Get(kVoiceVolumeKey));
		AudioManager.VoiceVolume = GUILayout.HorizontalSlider(AudioManager.VoiceVolume, 0, 1f);
		GUILayout.Label(LocalText.Get(kEffectsVolumeKey));
		// One slider sets both effects and ambient volume, starting from the effects value.
		AudioManager.SFXVolume = AudioManager.AmbVolume = GUILayout.HorizontalSlider(AudioManager.SFXVolume, 0, 1f);
		
		GUILayout.Space(35);
		GUILayout.BeginHorizontal();
		if (BFGLibSettings.EnableBFGLib && GUILayout.Button(LocalText.Get(kSupportKey)))
		{
			EtceteraAndroid.showWebView(LocalText.Get(kSupportKey), BFGLibSettings.SupportUrl);
		}
		if (GUILayout.Button(LocalText.Get(kOkKey))) {
			GameSettings.SaveSettings();
			// Settings are saved before returning to the menu that opened this panel.
			CurrentMode = s_settingsReturnsTo;
		}
		GUILayout.EndHorizontal();
		GUILayout.Label(LocalText.Get(kCopyrightKey), "BusinessLabel");
		if (BFGLibSettings.EnableBFGLib)
		{
			GUILayout.Label(LocalText.Get(kBigFishCopyrightKey), "BusinessLabel");
		}
		GUILayout.EndVertical();
		// The box's rect is taken right after EndVertical so the version label can be placed
		// relative to it.
		Rect r = GUILayoutUtility.GetLastRect();
		
		
		// m_versionRect.x is an inset from the box's right edge: with r.x = 312, r.width = 400, an
		// inset of 10 and a width of 150, the label starts at x = 552.
		Rect positionVersionRect = new Rect(r.x + r.width - m_versionRect.x - m_versionRect.width, r.y + m_versionRect.y, m_versionRect.width, m_versionRect.height);
		var versionStyle = new GUIStyle("BusinessLabel");
		versionStyle.alignment = TextAnchor.UpperRight;
		// The version is drawn at half alpha and the content colour reset so later controls are
		// unaffected.
		GUI.contentColor = new Color(1, 1, 1, 0.5f);
		GUI.Label(positionVersionRect, VersionString, versionStyle);
		GUI.contentColor = Color.white;
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
	
	void OnGUI_InGame()
	{
		StartFlexibleCenteredBox(m_inGameWidth);

		if (GUILayout.Button(LocalText.Get(kResumeKey))) {
			CurrentMode = SystemGUIMode.OFF;
		}
		if (GUILayout.Button(LocalText.Get(kOptionsKey))) {
			CurrentMode = SystemGUIMode.SETTINGS;
		}
		if (GUILayout.Button (LocalText.Get (kExitToTitleKey))) {
			CurrentMode = SystemGUIMode.OFF;
			// The book and hints are reset before the title scene loads.
			Book.Open = false;
			Book.ResetAndHide ();
			HintStatus.ResetStatus ();
			SceneLoader.LoadSceneThroughBlack (m_titleSceneName);
		}

		EndFlexibleCenteredBox();
	}
	
	void OnGUI_ProfileRequiresFullGameError ()
	{
		StartFlexibleCenteredBox(m_settingWidth);
		
		GUILayout.Label(LocalText.Get(kProfileNeedsFullGameErrorKey));
		GUILayout.Space(12);

		if (GUILayout.Button(LocalText.Get(kOkKey))) {
			CurrentMode = SystemGUIMode.MAIN;
		}
		EndFlexibleCenteredBox();
	}
}
