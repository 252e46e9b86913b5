//******************************************************************************
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//******************************************************************************
/// <summary>  Cheats code for debug control and debugging.
/// 
/// 
/// </summary>
public class Cheats : MonoBehaviour {
	/// <summary>
	/// Static, so the setting outlives any one instance of this component. Once set true, nothing
	/// here clears it, and Update stops watching for the key sequence and the gesture.
	/// </summary>
	public static bool m_cheatsEnabled = false;
	/// <summary>
	/// Static flag for the panel. It changes only through ShowCheatPanel and HideCheatPanel, which
	/// keep the SkippableLockout count in step with it.
	/// </summary>
	public static bool m_showCheatPanel = false;
	
	/// <summary>
	/// Selects the one sub-window drawn beside the panel. Each panel button switches to its own
	/// state, or back to NONE when that state is already active.
	/// </summary>
	protected enum CheatGUIState {
		NONE,
		STATE_EDITOR,
		STATE_LOADER,
		TELEPORTER,
		DAGMASTER,
	}
	
	protected	Vector2				m_stateViewerScrollPos;
	protected	Vector2 			m_stateLoaderScrollPos;
	protected	Vector2				m_dagMasterScrollPos;
	
	/// <summary>
	/// Snapshot of variable names and types, rebuilt only when the State Editor is opened. Values
	/// are still read live on every GUI call, but variables created later appear only after
	/// reopening the editor.
	/// </summary>
	protected	List<TypedStateVar>	m_stateVarList;
	protected	string				m_varFilter = string.Empty;
	
	/// <summary>
	/// Full paths of the .dmp files. It stays null until the State Loader is first opened, which
	/// fills it before anything draws it.
	/// </summary>
	protected	string[]			m_stateDumps;
	protected	string				m_dumpName = string.Empty;
	protected	bool				m_autoTeleport = true;
	
	protected	string				m_nodeName = string.Empty;
	
	protected	string				m_dagName = string.Empty;
	protected	string				m_dagLoc = string.Empty;
	protected	string				m_dagVar = string.Empty;
	
	/// <summary>
	/// Number of keys of the unlock sequence matched so far, from 0 to 4.
	/// </summary>
	protected	int		m_cheatCodeState = 0;
	/// <summary>
	/// 0 waits for a three-finger pose, 1 means the pose is recorded, and 2 means the gesture
	/// fired. State 2 holds until the touch count changes, so keeping the fingers down cannot fire
	/// it again.
	/// </summary>
	protected	int		m_touchCodeState = 0;
	protected	bool	m_alwaysFullHints = false;
	
	/// <summary>
	/// Starting pose of the gesture: A is the midpoint of the first two touches and B is the third
	/// touch.
	/// </summary>
	protected	Vector2		m_cheatPointA;
	protected	Vector2		m_cheatPointB;
	
	protected	CheatGUIState	m_guiState;

	protected void Awake() {
	}

	//**************************************************************************
	/// <summary>  Watches for the cheat code, the cheat gesture and the cheat
	/// hotkeys.
	/// 
	/// </summary>
	protected void Update() {
		// The unlock watchers run only until cheats are enabled.
		if (!m_cheatsEnabled) {
			// The correct next key is tested before the reset branch, so it advances the count.
			// Any other key pressed partway resets it; for example C, H, X leaves 0. A wrong key
			// at 0 changes nothing.
			if (Input.GetKeyDown(KeyCode.C) && m_cheatCodeState == 0) {
				m_cheatCodeState = 1;
			} else if (Input.GetKeyDown(KeyCode.H) && m_cheatCodeState == 1) {
				m_cheatCodeState = 2;
			} else if (Input.GetKeyDown(KeyCode.E) && m_cheatCodeState == 2) {
				m_cheatCodeState = 3;
			} else if (Input.GetKeyDown(KeyCode.A) && m_cheatCodeState == 3) {
				m_cheatCodeState = 4;
			} else if (Input.GetKeyDown(KeyCode.T) && m_cheatCodeState == 4) {
				Debug.Log("Cheats Enabled. Your score will not be saved.");
				// m_cheatCodeState stays at 4, which no longer matters because this block is
				// skipped from now on.
				m_cheatsEnabled = true;
			} else if (Input.anyKeyDown && m_cheatCodeState > 0) {
				m_cheatCodeState = 0;	
			}
			
			Touch[] touches = Input.touches;
			
			// Any touch count other than three abandons the gesture.
			if (touches.Length != 3) {
				m_touchCodeState = 0;	
			} else if (m_touchCodeState == 0) {
				m_cheatPointA = (touches[0].position + touches[1].position) / 2.0f;
				m_cheatPointB = touches[2].position;
				
				// The pose is recorded only when the two points are at least 100 pixels apart. For
				// example, touches at (0,0) and (200,0) give A = (100,0); a third touch at
				// (100,300) is 300 away, so the pose is recorded.
				if (Vector2.Distance(m_cheatPointA, m_cheatPointB) >= 100) {
					m_touchCodeState = 1;		
				}
			} else if (m_touchCodeState == 1) {
				Vector2 currentPointA = (touches[0].position + touches[1].position) / 2.0f;
				Vector2 currentPointB = touches[2].position;
				
				Vector3 origLine = m_cheatPointB - m_cheatPointA;
				Vector3 currentLine = currentPointB - currentPointA;
				
				if (currentLine.magnitude >= origLine.magnitude * 0.85f && Vector2.Angle(origLine, currentLine) >= 160) {
					// An open panel already holds its lockout.
					if (!m_showCheatPanel) {
						ShowCheatPanel();
					}
					// Set even when the panel was already open, so the gesture cannot fire again
					// until the touch count changes.
					m_touchCodeState = 2;
				}
			}
		}

		if (m_cheatsEnabled && Input.GetKeyDown(KeyCode.Alpha1)) {
			GetAllHiddenObjects();
		}
		
		if (m_cheatsEnabled && Input.GetKeyDown(KeyCode.Alpha2)) {
			RefillHint();
		}
		
		if (m_cheatsEnabled && Input.GetKeyDown(KeyCode.BackQuote)) {
			if (m_showCheatPanel) {
				HideCheatPanel();
			} else {
				ShowCheatPanel();
			}
		}

		// Runs whether or not cheats are enabled, but the flag can only be turned on from the
		// panel. While it is on, the meter is refilled every frame.
		if (m_alwaysFullHints) {
			HintStatus.Fullness = 1.0f;
			if(Puzzle.m_activePuzzle != null) {
				Puzzle.m_activePuzzle.Cheat();
			}
		}
	}

	//**************************************************************************
	protected void ShowCheatPanel() {
		m_showCheatPanel = true;
		// Each Add here is matched by one Subtract in HideCheatPanel. Calling Show twice without a
		// Hide would add twice, which is why callers check m_showCheatPanel first.
		SkippableLockout.Add();
	}

	//**************************************************************************
	protected void HideCheatPanel() {
		m_showCheatPanel = false;
		SkippableLockout.Subtract();
	}

	//**************************************************************************
	protected void OnGUI() {
		if (m_showCheatPanel) {
			// The panel is 240 pixels wide and pinned to the top right. Sub-windows draw from the
			// top left, so both stay visible.
			GUILayout.BeginArea(new Rect(Screen.width - 240, 0, 240, 240));
			
			GUILayout.BeginVertical(GUI.skin.box);
			if (GUILayout.Button("Get all hidden objects", GUILayout.Height(24))) {
				GetAllHiddenObjects();
			}
			if (GUILayout.Button("Refill hint meter", GUILayout.Height(24))) {
				RefillHint ();
			}
			m_alwaysFullHints = GUILayout.Toggle(m_alwaysFullHints, "Keep hint meter full", GUILayout.Height(24));
			if (GUILayout.Button("State Editor", GUILayout.Height(24))) {
				// Opening a sub-window reloads its data; pressing the same button again closes it.
				if (m_guiState == CheatGUIState.STATE_EDITOR) {
					m_guiState = CheatGUIState.NONE;
				} else {
					m_guiState = CheatGUIState.STATE_EDITOR;
					RefreshStateVarList();	
				}
			}
			if (GUILayout.Button("State Loader", GUILayout.Height(24))) {
				if (m_guiState == CheatGUIState.STATE_LOADER) {
					m_guiState = CheatGUIState.NONE;
				} else {
					m_guiState = CheatGUIState.STATE_LOADER;
					RefreshStateLoader();	
				}				
			}
			if (GUILayout.Button("Teleporter", GUILayout.Height(24))) {
				if (m_guiState == CheatGUIState.TELEPORTER) {
					m_guiState = CheatGUIState.NONE;
				} else {
					m_guiState = CheatGUIState.TELEPORTER;
				}				
			}
			if (GUILayout.Button("DAGMaster", GUILayout.Height(24))) {
				if (m_guiState == CheatGUIState.DAGMASTER) {
					m_guiState = CheatGUIState.NONE;
				} else {
					m_guiState = CheatGUIState.DAGMASTER;
				}				
			}
			if (GUILayout.Button("Close Panel", GUILayout.Height(24))) {
				// m_guiState is not reset here, so reopening the panel brings back the last
				// sub-window.
				HideCheatPanel();
			}
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}
		
		// STATE EDITOR
		if (m_showCheatPanel && m_guiState == CheatGUIState.STATE_EDITOR) {
			// Each sub-window is drawn only while the panel is shown and its own state is
			// selected.
			GUILayout.BeginArea(new Rect(0, 0, 400, 600));
			
			GUILayout.BeginVertical(GUI.skin.box);
			
			m_stateViewerScrollPos = GUILayout.BeginScrollView(m_stateViewerScrollPos);
				
			if (!StateManager.Loaded) {
				GUILayout.Label("State Manager Not Loaded");
			} else {
				GUILayout.BeginHorizontal();
				GUILayout.Label("Filter:");
				m_varFilter = GUILayout.TextField(m_varFilter, GUILayout.MinWidth(200));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				int numFiltered = 0;
					
				foreach (TypedStateVar v in m_stateVarList) {
					// Case-insensitive substring match. An empty filter matches every name,
					// because Contains with an empty string is true. Entries that don't match are
					// only counted.
					if (!v.varName.ToLower().Contains(m_varFilter.ToLower())) {
						numFiltered++;
						continue;
					}
					
					GUILayout.BeginHorizontal();
					
					GUILayout.Label(v.varName);
					
					GUILayout.FlexibleSpace();
					
					switch (v.type) {
					case StateVarType.Bool:
					{
						bool curVal = StateManager.GetBool(v.varName);
						bool newVal = GUILayout.Toggle(curVal, string.Empty);
						
						// Writes back only when the value changed, since OnGUI runs several times
						// per frame.
						if (newVal != curVal) {
							StateManager.Set(v.varName, newVal);
						}
					} break;
					
					case StateVarType.Int:
					{
						int curVal = StateManager.GetInt(v.varName);
						// The field is rebuilt from the stored value on every call. Text that
						// fails to parse, such as "12a" or a lone minus sign, is dropped and the
						// field shows the stored number again.
						string fieldVal = GUILayout.TextField(curVal.ToString(), GUILayout.MinWidth(100));
						int newVal = curVal;
						
						if (int.TryParse(fieldVal, out newVal)) {
							if (newVal != curVal) {
								StateManager.Set(v.varName, newVal);	
							}
						}
					} break;
					
					case StateVarType.String:
					{
						string curVal = StateManager.GetString(v.varName);
						string newVal = GUILayout.TextField(curVal, GUILayout.MinWidth(100));
						
						if (curVal != newVal) {
							StateManager.Set(v.varName, newVal);	
						}
					} break;
					}
					
					GUILayout.EndHorizontal();
				}
				
				if (numFiltered > 0) {
					GUILayout.Label(numFiltered + " filtered variables");	
				}
			}
			
			GUILayout.EndScrollView();
			
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}
		
		// STATE LOADER
		if (m_showCheatPanel && m_guiState == CheatGUIState.STATE_LOADER) {
			GUILayout.BeginArea(new Rect(0, 0, 400, 300));
			
			GUILayout.BeginVertical(GUI.skin.box);

			m_stateLoaderScrollPos = GUILayout.BeginScrollView(m_stateLoaderScrollPos);
			
			// Del replaces m_stateDumps through RefreshStateLoader, but this foreach keeps walking
			// the old array for the rest of the pass.
			foreach (string dump in m_stateDumps) {
				GUILayout.BeginHorizontal();
				FileInfo info = new FileInfo(dump);
				
				if (GUILayout.Button(info.Name)) {
					StateManager.LoadStateArray(File.ReadAllLines(dump));
					Debug.Log("Loaded State Array: " + info.Name);
					if (m_autoTeleport) {
						// After loading, teleports to the node named by the loaded
						// profile_currentLocation string.
						Node.LoadNode(StateManager.GetString("profile_currentLocation"));	
					}
				}
				
				if (GUILayout.Button("Del", GUILayout.Width(36))) {
					Debug.Log("Deleting State Array: " + info.Name);
					File.Delete(dump);
					RefreshStateLoader();
				}
				
				GUILayout.EndHorizontal();
			}
			
			GUILayout.EndScrollView();

			GUILayout.BeginHorizontal();	
			m_dumpName = GUILayout.TextField(m_dumpName);
			if (GUILayout.Button("Save")) {
				try {
					// The name is appended to Paths.GameAppDataPath as typed, so "boss" becomes
					// boss.dmp in the folder that RefreshStateLoader scans. The text field is
					// reused to report SAVED or FAILED, and any exception counts as failure.
					File.WriteAllLines(Paths.GameAppDataPath + m_dumpName + ".dmp", StateManager.GetStateArray());
					m_dumpName = "SAVED";
					RefreshStateLoader();
				} catch {
					m_dumpName = "FAILED";
				}
			}
			GUILayout.EndHorizontal();
			
			
			m_autoTeleport = GUILayout.Toggle(m_autoTeleport, "Auto-Teleport on Load");			
			
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}

		// NODE TELEPORTER
		if (m_showCheatPanel && m_guiState == CheatGUIState.TELEPORTER) {
			GUILayout.BeginArea(new Rect(0, 0, 300, 100));

			GUILayout.BeginVertical(GUI.skin.box);
				
			m_nodeName = GUILayout.TextField(m_nodeName);
			
			if (GUILayout.Button("Load Node")) {
				Node.LoadNode(m_nodeName);
			}
			
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}
		
		// DAG MASTER
		if (m_showCheatPanel && m_guiState == CheatGUIState.DAGMASTER) {
			GUILayout.BeginArea(new Rect(0, 0, 400, 600));
			
			GUILayout.BeginVertical(GUI.skin.box);
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Name Filter");
			m_dagName = GUILayout.TextField(m_dagName);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Variable Filter");
			m_dagVar = GUILayout.TextField(m_dagVar);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Location Filter");
			m_dagLoc = GUILayout.TextField(m_dagLoc);
			if (GUILayout.Button("HERE")) {
				// Fills the location filter with the current node's name.
				m_dagLoc = Node.CurrentNode.NodeName;
			}
			GUILayout.EndHorizontal();
			
			int numFiltered = 0;
			
			// Breadth-first walk from ChallengeGraph.Root. toList is the queue and doneList the
			// visited set, so a node reached through several parents is listed once.
			List<ChallengeNode> toList = new List<ChallengeNode>();
			List<ChallengeNode> doneList = new List<ChallengeNode>();
			
			toList.Add(ChallengeGraph.Root);
			
            m_dagMasterScrollPos = GUILayout.BeginScrollView(m_dagMasterScrollPos);
			
			while (toList.Count > 0) {
				ChallengeNode node = toList[0];
				toList.RemoveAt(0);
				
				if (doneList.Contains(node)) {
					continue;
				}
				
				doneList.Add(node);
				
				toList.AddRange(node.Children);
				
				// Don't bother doing the GUI stuff if this node is filtered
				if (node.Complete) {
					// Green marks complete nodes and yellow marks nodes whose prerequisites are
					// complete. Other nodes keep the default color, because both exit paths below
					// reset it to white.
					GUI.color = Color.green;	
				} else if (node.PrerequisitesComplete()) {
					GUI.color = new Color(1.0f, 1.0f, 0.0f);
				}
				
				bool filtered = false;
				
				if (!node.Name.ToLower().Contains(m_dagName.ToLower())) {
					filtered = true;
				}

				if (!node.Location.ToLower().Contains(m_dagLoc.ToLower())) {
					filtered = true;	
				}
				
				// A node is hidden unless one of its variables contains the filter text; an empty
				// filter hides none, not even a node with no variables.
				if (m_dagVar.Length > 0 && !node.Vars.Exists(s => s.ToLower().Contains(m_dagVar.ToLower()))) {
					filtered = true;
				}
				
				if (filtered) {
					numFiltered++;
					GUI.color = Color.white;
					continue;
				}
				
				// Clicking an incomplete node completes it when its prerequisites are done.
				// Otherwise the click completes only its direct prerequisites, so a deeper chain
				// needs several clicks. Clicking a complete node does nothing.
				if (GUILayout.Button(node.Name)) {
					if (!node.Complete) {
						if (node.PrerequisitesComplete()) {
							node.ForceComplete();
						} else {
							foreach (ChallengeNode pre in node.Prerequisites) {
								pre.ForceComplete();
							}
						}	
					}
				}
				
				GUI.color = Color.white;
			}
			
            GUILayout.EndScrollView();
			
			if (numFiltered > 0) {
				GUILayout.Label(numFiltered + " filtered challenges");	
			}
			
			GUILayout.EndVertical();
			
			GUILayout.EndArea();
		}
	}

	protected void RefreshStateVarList() {
		// A new list is made before the Loaded check, so an unloaded manager leaves an empty list
		// rather than a stale one.
		m_stateVarList = new List<TypedStateVar>();
		
		if (!StateManager.Loaded) {
			return;	
		}
		
		foreach (string key in StateManager.GetBoolKeys()) {
			m_stateVarList.Add(new TypedStateVar(key, StateVarType.Bool));
		}
		
		foreach (string key in StateManager.GetIntKeys()) {
			m_stateVarList.Add(new TypedStateVar(key, StateVarType.Int));
		}
		
		foreach (string key in StateManager.GetStringKeys()) {
			m_stateVarList.Add(new TypedStateVar(key, StateVarType.String));
		}
		
		// Bools, ints and strings are merged and sorted together by name with string.CompareTo.
		m_stateVarList.Sort((x,y) => x.varName.CompareTo(y.varName));
	}
	
	protected void RefreshStateLoader() {
		// Lists only the top level of the folder, in the order Directory.GetFiles returns.
		m_stateDumps = Directory.GetFiles(Paths.GameAppDataPath, "*.dmp");
	}
	
	//**************************************************************************
	protected void GetAllHiddenObjects() {
		Debug.Log("Cheated: Getting all hidden objects");
		
		// The log line is written even outside a hidden-object scene, where nothing else happens.
		if (HiddenObjectScene.InHiddenObjectScene()) {
			HiddenObjectScene.GetAllObjects();
		}
	}

	//**************************************************************************
	protected void RefillHint() {
		Debug.Log("Cheated: Refilling Hint Meter");
		
		HintStatus.Fullness = 1.0f;
		
		// Besides filling the meter, calls Cheat on the active puzzle, if there is one.
		if(Puzzle.m_activePuzzle != null) {
			Puzzle.m_activePuzzle.Cheat();
		}
	}
}
