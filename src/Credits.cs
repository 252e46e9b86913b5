//******************************************************************************
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//******************************************************************************
/// <summary>  Credits
/// 
/// 
/// </summary>
public class Credits : MonoBehaviour {
	//****************************************
	// Unity Interface
	//****************************************
	public string	m_exitToLevel;
	/// <summary>
	/// A block stays fully visible for m_baseDelay plus m_perNameDelay for each entry in it.
	/// </summary>
	public float	m_baseDelay;
	public float	m_perNameDelay;
	public float	m_betweenEntryDelay;
	public GUISkin	m_skin;
	public string	m_headingStyle;
	public string	m_nameStyle;
	public float	m_fadeTime;
	/// <summary>
	/// Vertical slide, in GUI units, applied during both fades.
	/// </summary>
	public float	m_fadeOffset;
	/// <summary>
	/// Name of a bool state variable that gates entries flagged "s". When it is empty, those
	/// entries are always shown.
	/// </summary>
	public string	m_showSpoilerCreditsVar;

	//****************************************
	// Members
	//****************************************
	protected	bool	m_transitioning;
	/// <summary>
	/// The current block is [m_startIndex, m_stopIndex). m_stopIndex sits on the blank entry that
	/// ends the block, and that entry is never drawn.
	/// </summary>
	protected	int		m_startIndex;
	protected	int		m_stopIndex;
	
	protected	float	m_startTime;
	protected	float	m_endTime;
	protected	bool	m_fadeIn;
	protected	bool	m_fadeOut;
	
	//****************************************
	// Statics
	//****************************************
	public static string[] m_credits = new string[] {
		// CONTINUE
		"hls\tTo Be Continued...",
		"bs\t",
		// TITLE
		"hl\tEMPRESS OF THE DEEP",
		"l\tThe Darkest Secret",
		"b\t",
		// EXEC PRODS
		"hl\tExecutive Producers",
		"Sam Rivers",
		"Pat Lindqvist",
		"Jo Hartley",
		"b\t",
		// PROJ LEAD
		"hl\tProject Lead/Writer/Design",
		"Kim Ashford",
		"b\t",
		// PROGRAMMERS
		"hl\tProgrammers",
		"Lee Fenwick",
		"Robin Calder",
		"Terry Walcott",
		"Casey Thorne",
		"b\t",
		// ART 2D
		"hl\tArt 2d",
		"Jamie Pell",
		"Pat Lindqvist",
		"Drew Halvorsen",
		"Kim Ashford",
		"b\t",
		// ART 3D
		"hl\tArt 3d",
		"Morgan Ellery",
		"Quinn Abernathy",
		"Sam Rivers",
		"b\t",
		// VOICES
		"hl\tVoices",
		"Avery Colfax",
		"Sam Rivers",
		"b\t",
		// MUSIC
		"hl\tOriginal Music/Sound design",
		"Riley Dunmore",
		"b\t",
		// QA
		"hl\tTesting",
		"Blair Kessler",
		"b\t",
		// SPECIAL T
		"hl\tSpecial Thanks",
		"Reese Oakley",
		"Sidney Marlowe",
		"b\t",
		// LEGAL
		"l\t© 2011 Example Studio Inc.",
		"l\tSample Publisher, and the Sample Publisher logo are trademarks of Sample Publisher, Inc.",
		"b\t",
    };
	
	//**************************************************************************
	protected void Start() {
		StartCoroutine(ShowCredits());
	}

	//**************************************************************************
	protected void OnInputUp() {
		// Prevents a second scene load when input arrives again, or when the coroutine finishes
		// after the player has already left.
		if (!m_transitioning ) {
			m_transitioning = true;
			SceneLoader.LoadSceneThroughWhite(m_exitToLevel);
		}
	}
	
	//**************************************************************************
	protected IEnumerator ShowCredits() {
		// Starting state
		m_startIndex = m_stopIndex = -1;

		// Find the first stop
		FindNextStop();
		
		// Ends once FindNextStop runs past the array. The last block ends at the final blank entry
		// (Length - 1), so the next start is Length.
		while (m_startIndex < m_credits.Length) {
			//****************************************
			// Fade In
			//****************************************
			m_startTime = Time.time;
			m_endTime = Time.time + m_fadeTime;
			m_fadeOut = false;
			m_fadeIn = true;
			yield return new WaitForSeconds(m_fadeTime);
			// The hold time counts every entry in the block, including hidden spoiler lines. With
			// m_baseDelay 2 and m_perNameDelay 0.5, a heading plus three names holds for 2 + 0.5 ×
			// 4 = 4 seconds.
			m_fadeIn = false;
		
			//****************************************
			// Wait
			//****************************************
			yield return new WaitForSeconds(m_baseDelay + m_perNameDelay * (m_stopIndex - m_startIndex));
		
			//****************************************
			// Fade Out
			//****************************************
			m_startTime = Time.time;
			m_endTime = Time.time + m_fadeTime;
			m_fadeOut = true;
			// m_fadeOut stays true through the gap and InverseLerp clamps at 1, so the block stays
			// invisible until the next fade-in begins.
			yield return new WaitForSeconds(m_fadeTime + m_betweenEntryDelay);

			// Next stop
			FindNextStop();
		}
		
		// Leaves the scene after the last block, through the same guard that player input uses.
		OnInputUp();
	}

	//**************************************************************************
	protected void OnGUI() {
		// Everything below is laid out in the adjusted matrix's coordinates.
		GUI.matrix = SystemGUI.AdjustedMatrix;
		
		float alpha;
		float yoffset;
		
		if (m_fadeIn) {
			// Handle Fade In
			alpha = Mathf.InverseLerp(m_startTime, m_endTime, Time.time);
			// InverseLerp goes from 0 to 1 over the fade and clamps outside it. With a 1-second
			// fade, at 0.5 seconds alpha is 0.5 and the text sits half of m_fadeOffset lower,
			// sliding up to 0. Fade-out continues from 0 to -m_fadeOffset.
			yoffset = m_fadeOffset * (1.0f - Mathf.InverseLerp(m_startTime, m_endTime, Time.time));
		} else if (m_fadeOut) {
			// Handle Fade Out
			alpha = 1.0f - Mathf.InverseLerp(m_startTime, m_endTime, Time.time);
			yoffset = -m_fadeOffset * Mathf.InverseLerp(m_startTime, m_endTime, Time.time);
		} else {
			alpha = 1.0f;
			yoffset = 0.0f;
		}
		
		GUI.color = new Color(1, 1, 1, alpha);
		
		GUILayout.BeginArea(new Rect(200, yoffset, 824, 768));
		
		GUILayout.FlexibleSpace();
		
		// Display the current block, from m_startIndex to m_stopIndex
		for (int i = m_startIndex; i < m_stopIndex; ++i) {
			// Our input must be parsed
			char[] splitChars = {'\t'};
			// Each entry is either a plain name or flags, a tab, then text. The flags are h for
			// heading, l for localize, s for spoiler and b for block break.
			string[] splitted = m_credits[i].Split(splitChars);

			// If we only have one item, it is a plain name
			if (splitted.Length == 1) {
				// Plain names get the name style with a 20-unit indent.
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(20);
				GUILayout.Label(splitted[0], m_skin.GetStyle(m_nameStyle));
				
				GUILayout.EndHorizontal();
			} else {
				// Determine our settings
				GUIStyle currStyle;
				float	indent = 0.0f;
				bool	localize = false;
				
				// Only show spoiler credits if we're allowed
				if (splitted[0].Contains("s") && m_showSpoilerCreditsVar != string.Empty && !StateManager.GetBool(m_showSpoilerCreditsVar)) {
					// A spoiler entry is skipped only when a gate variable is named and that
					// variable is false.
					continue;	
				}
				
				// Headings use the heading style with no indent; other flagged entries use the
				// name style indented 20 units.
				if (splitted[0].Contains("h")) {
					currStyle = m_skin.GetStyle(m_headingStyle);
				} else {
					currStyle = m_skin.GetStyle(m_nameStyle);
					indent = 20.0f;
				}
				
				if (splitted[0].Contains("l")) {
					localize = true;
				}
				
				GUILayout.BeginHorizontal();
				
				if (indent != 0.0f)
					GUILayout.Space(indent);
				
				// With the l flag, the text is a LocalText key rather than display text.
				if (localize)
					GUILayout.Label(LocalText.Get(splitted[1]), currStyle);
				else
					GUILayout.Label(splitted[1], currStyle);
				
				GUILayout.EndHorizontal();
			}
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
	}
	
	//**************************************************************************
	protected void FindNextStop() {
		// Start one after the last stop
		m_startIndex = m_stopIndex + 1;
		// The scan starts just after the previous terminator. Both indices begin at -1, so the
		// first block starts at 0.
		m_stopIndex = m_startIndex;
		
		// Find the end of this block
		while (m_stopIndex < m_credits.Length) {
			char[] splitChars = {'\t'};
			
			// Stop on a blank line (unless it is a hidden spoiler line) or at the end of the credits
			string[] splitted = m_credits[m_stopIndex].Split(splitChars);
			
			// Only an entry flagged "b" ends a block, and a spoiler break ("bs") ends one only
			// while spoilers are shown. A hidden one is passed over, which merges the spoiler
			// block into the next. In the list above, hidden spoilers make the first block run
			// from index 0 to the plain "b" at index 4.
			if (splitted.Length > 1 && splitted[0].Contains("b") && (!splitted[0].Contains("s") || m_showSpoilerCreditsVar == string.Empty || StateManager.GetBool(m_showSpoilerCreditsVar))) {
				break;	
			}
			
			++m_stopIndex;
		}
	}
}
