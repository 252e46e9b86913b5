/*
 * Scene-root behaviour that marks the active location. On Awake it runs one-time prefab setup,
 * records itself as CurrentNode, resolves its name and, when allowed, saves the profile's
 * location. On Start it sets the audio and GUI state and prompts the first responder. LoadNode
 * stores the requested name before loading so Awake can fall back to it. Two static flags make
 * title setup run once per run, and game setup run once, only from a node that permits it.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    private const string s_engineTitleInitPrefabPath    = "EngineTitleInitPrefabs";
    private const string s_titleInitPrefabPath          = "TitleInitPrefabs";
    private const string s_gameInitPrefabPath           = "GameInitPrefabs";

    public AudioClip m_BGM;
    public AudioClip m_ambient;

	public bool m_sceneHasGUI = true;
	public bool m_saveOnArrival = true;
	public bool m_titleInitOnly;

	public OnStateLauncher m_firstResponder;
	
	public Collider m_backHotspot;	// Designates the hotspot that should be clicked when player presses Esc or the Back button.

	/// <summary>
	/// Static, so these persist across scene loads; nothing here clears them once set.
	/// </summary>
	private static bool s_titleInitDone = false;
	private static bool s_gameInitDone = false;

    // Remembers the requested node name in case the loaded level name is unavailable.
    private static string s_nextNodeName = string.Empty;
	private static Node s_currentNode = null;
    public  static Node CurrentNode { get { return s_currentNode; } }

    public static void LoadNode(string nodeName)
    {
        // Stored before LoadLevel so the new scene's Awake can use it if loadedLevelName comes
        // back empty.
        Node.s_nextNodeName = nodeName;
        Application.LoadLevel(nodeName);
    }

    public string NodeName { get; protected set; }

	void Awake()
	{
		InitializeSceneIfNecessary();
        Node.s_currentNode = this;

        NodeName = Application.loadedLevelName;
        if (NodeName == string.Empty)
            NodeName = Node.s_nextNodeName;

		if(m_saveOnArrival)
        {
        	// Saving requires StateManager to be loaded; otherwise only a log entry is made and
        	// the back hotspot is not assigned.
        	if(StateManager.Loaded)
			{
        	    StateManager.Set("profile_currentLocation", NodeName);
				if (ProfileManager.CurrentProfile != null)
				{
					ProfileManager.CurrentProfile.Save();

					Debug.Log("Saved at location " + NodeName + ".");
				}

				BackButton.BackHotspot = m_backHotspot;
			}
			else
				Debug.Log("Trying to save at node " + NodeName + " but State manager isn't loaded.");
        }
	}

	private void InitializeSceneIfNecessary()
	{
		// Engine stuff initializes only once during game's runtime.
		if (!Node.s_titleInitDone)
		{
            var engineInits = Resources.LoadAll(Node.s_engineTitleInitPrefabPath, typeof(Transform));
            AddAllToScene(engineInits);

            var titleInits = Resources.LoadAll(Node.s_titleInitPrefabPath, typeof(Transform));
            AddAllToScene(titleInits);

            Node.s_titleInitDone = true;
        }

		// Game stuff initializes once per game run.
		if (!Node.s_gameInitDone && !m_titleInitOnly)
		{
            // With sideloading on, game-init prefabs come by name from the sideload bundle instead
            // of the Resources folder.
            if(SideloadSettings.EnableSideloading)
            {
                string[] prefabNames = SideloadSettings.GameInitPrefabNames;
                AssetBundle sideloadBundle = Sideloader.GameInitBundle;

                for(int i = 0; i < prefabNames.Length; i++)
                    Instantiate(sideloadBundle.Load(prefabNames[i], typeof(Transform)));
            }
            else
            {
			    var gameInits = Resources.LoadAll(Node.s_gameInitPrefabPath, typeof(Transform));
			    AddAllToScene(gameInits);
            }

			// Runs after the game-init prefabs are created; title-only nodes skip this block,
			// leaving the flag false for a later node.
			ProfileManager.CurrentProfile.Load();
			Node.s_gameInitDone = true;
		}
	}

    private void AddAllToScene(Object[] objs)
    {
        for (int i = 0; i < objs.Length; ++i)
            Instantiate(objs[i]);
    }

	void Start()
	{
        if(m_BGM != null)
		    AudioManager.PlayBGM(m_BGM);

        // Unlike the BGM, the ambient clip is passed even when null, leaving that case to
        // AudioManager.
        AudioManager.PlayAmb(m_ambient);

        if(m_sceneHasGUI)
        {
            GameGUIManager.Visible = true;
            GameGUIManager.Interactive = true;
        }
        else
        {
            GameGUIManager.Visible = false;
            GameGUIManager.Interactive = false;
        }
        	
		// If a first responder is present in the node, have it perform its actions automatically.
		if (m_firstResponder != null)
		{
			// The prompt only happens when the responder has a ready action queue.
			ActionQueue queue = m_firstResponder.ReadyActionQueue;
			if (queue != null)
				m_firstResponder.Prompt(m_firstResponder.ReadyActionQueue.RequiresCritical);
		}

		
		if (StateManager.Contains("Visited_" + NodeName))
			StateManager.Set("Visited_" + NodeName, true);
	}
}
