/*
 * A singleton that plays voiced subtitles. PlaySubtitle starts the voice clip and a coroutine that
 * walks the lines on a timer measured from its own start, fading each line in and out and picking
 * the speaker's colour. The coroutine writes shared fields (text, alpha, colour, Jacob flag) that
 * UpdateDisplay applies to the backing sprite and the book animation, and that OnGUI draws each
 * frame. A ticket counter lets a newer play or a halt end an older coroutine, and a static end
 * time answers IsPlaying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SubtitleCharacter
{
	public string characterName;
	public Color subtitleColour;
	/// <summary>
	/// When set, this character's lines can start the book animation, gated on a state flag.
	/// </summary>
	public bool isJacob;
}

public class Subtitles : MonoBehaviour
{
	// Public members.
	
	public float m_subtitleTransitionTime;
	public SubtitleCharacter [] m_characters;
	public GameObject m_subtitleBacking;
	public GUISkin guiskin;
	public string m_styleInSkin;
	public Rect m_subtitleTextRect;
	public GameObject m_bookJacob;
	
	// Singleton instance.
	
	private static Subtitles s_instance;
	
	// Runtime cache from string to subtitles.
	
	private static Dictionary<string, List<SubtitleLine>> s_subtitles;
	
	// Delay to continue playing.
	
	private static float m_playingUntil;
	
	// State.
	
	private float m_alpha = 0;
	private string m_text = string.Empty;
	private Color m_colour = Color.white;
	private bool m_showJacob = false;
	private bool m_isShowingJacob = false;
	/// <summary>
	/// Incremented on each playback and each halt; a coroutine stops once its captured ticket no
	/// longer matches.
	/// </summary>
	private int m_currentTicket = 0;

	/// <summary>
	/// Plays the subtitle.
	/// </summary>
	public static void PlaySubtitle (SubtitledAudio sta)
	{
		// A missing clip still shows the lines as silent subtitles.
		if (sta.audioClip != null) {
			AudioManager.PlayVoice (sta.audioClip);
		}
		// Uses the instance assigned in Awake, so a Subtitles object must exist before any call.
		s_instance.DisplayLines (sta.lines);
	}

	/// <summary>
	/// Halts the subtitle.
	/// </summary>
	public static void HaltSubtitle ()
	{
		AudioManager.StopVoice ();
		// Taking a new ticket ends any running display coroutine at its next frame; the halted
		// subtitle no longer counts as playing.
		m_playingUntil = 0;
		s_instance.StopDisplayingLines ();
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is playing a subtitle.
	/// </summary>
	public static bool IsPlaying {
		get {
			// The static end time is set by each coroutine to its start time plus the last line's
			// end time.
			return Time.time < m_playingUntil;
		}
	}
	
	/// <summary>
	/// Displays the lines of the subtitled audio.
	/// </summary>
	void DisplayLines (SubtitleLine [] lines)
	{
		StartCoroutine (DisplayLinesCoroutine (lines));
	}

	void StopDisplayingLines ()
	{
		GetNewTicket ();
		m_alpha = 0f;
		m_text = string.Empty;
		m_showJacob = false;
		UpdateDisplay ();
	}

	int GetNewTicket ()
	{
		return ++m_currentTicket; // avoid being zero
	}
	
	/// <summary>
	/// Actual coroutine that displays the lines.
	/// </summary>
	IEnumerator DisplayLinesCoroutine (SubtitleLine [] lines)
	{
		int myTicket = GetNewTicket ();
		float startTime = Time.time;
		
		// Only the last line is read, so lines are expected in time order.
		m_playingUntil = Time.time + lines [lines.Length - 1].endTime;
		
		for (int i = 0; i < lines.Length; i++) {
			m_colour = Color.white;
			// Unknown speakers keep white; when names are duplicated the last match wins because
			// the loop does not break.
			for (int k = 0; k < m_characters.Length; k++) {
				if (m_characters [k].characterName == lines [i].speaker) {
					m_colour = m_characters [k].subtitleColour;
					if (m_characters [k].isJacob && StateManager.GetBool ("maus_1_hasBook")) {
						m_showJacob = true;
					} else {
						m_showJacob = false;
					}
				}
			}
			
			// Lines run on offsets from startTime, so a long frame does not push later lines back.
			while (Time.time - startTime < lines [i].endTime) {
				m_text = lines [i].text;
				
				float lineProgress = Time.time - startTime - lines [i].startTime;
				float lineLength = lines [i].endTime - lines [i].startTime;
				
				// With transition 0.5 and a line from 1 to 4 s, alpha is 0.5 at 1.25 s, 1 from 1.5
				// to 3.5 s, and 0.5 again at 3.75 s.
				if (lineProgress < m_subtitleTransitionTime) {
					m_alpha = lineProgress / m_subtitleTransitionTime;
				} else if (lineProgress > lineLength - m_subtitleTransitionTime) {
					m_alpha = 1 - (lineProgress - lineLength + m_subtitleTransitionTime) / m_subtitleTransitionTime;
				} else {
					m_alpha = 1;
				}
				
				UpdateDisplay ();
				
				yield return 1;
				// Checked after each yield, so a newer ticket ends this coroutine within a frame
				// without it touching the display again.
				if (myTicket != m_currentTicket) {
					yield break;
				}
			}
			
			m_alpha = 0;
			
			if (i < lines.Length - 1) {
				// During the gap the Jacob animation stays on only if the next speaker is a Jacob
				// character; otherwise it is dropped now.
				SubtitleCharacter nextSpeaker = GetSpeaker (lines [i + 1]);
				if (nextSpeaker == null || !nextSpeaker.isJacob) {
					m_showJacob = false;
				}
				
				while (Time.time - startTime < lines [i + 1].startTime) {
					UpdateDisplay ();
					
					yield return 1;
					if (myTicket != m_currentTicket) {
						yield break;
					}
				}
			} else {
				m_showJacob = false;
			}
		}

		UpdateDisplay ();
		
	}

	private void UpdateDisplay ()
	{
		// The backing is mid-grey at half the text alpha, so a fully shown line gives the backing
		// an alpha of 0.5.
		m_subtitleBacking.renderer.material.color = new Color (0.5f, 0.5f, 0.5f, m_alpha / 2);
		DontDestroyOnLoad (m_subtitleBacking.renderer.material);
		
		// m_isShowingJacob records what has already been applied, so Play and Stop fire once per
		// change rather than every frame.
		if (m_showJacob && !m_isShowingJacob) {
			m_isShowingJacob = true;
			m_bookJacob.GetComponent<SpriteAnimation> ().Play ();
		} 
		
		if (!m_showJacob && m_isShowingJacob) {
			m_isShowingJacob = false;
			m_bookJacob.GetComponent<SpriteAnimation> ().Stop ();
			// Stopping also clears the sprite UV, which hides the book figure.
			m_bookJacob.GetComponent<Sprite> ().SetSpriteUV (null);
		}  
	}
	
	SubtitleCharacter GetSpeaker (SubtitleLine line)
	{
		for (int i = 0; i < m_characters.Length; i++) {
			if (m_characters [i].characterName == line.speaker) {
				return m_characters [i];
			}
		}
		return null;
	}
	
	#region Unity
	
	void Awake ()
	{
		// Later instances only log a warning; the first one stays the singleton.
		if (s_instance != null) {
			Debug.LogWarning ("Multiple instances of Subtitles singleton.");
		} else {
			s_instance = this;
		}
	}

	public void Start ()
	{
		// Applies the initial zero alpha to the backing.
		UpdateDisplay ();
	}
	
	void OnGUI ()
	{
		// Only a halt clears the text; between lines and after the last line the old text remains
		// but is drawn at alpha 0.
		if (m_text == string.Empty) {
			return;
		}
		
		GUI.skin = guiskin;
		
		Color c = m_colour;
		c.a = m_alpha;
		GUI.color = c;
		GUI.matrix = SystemGUI.AdjustedMatrix;
		// Line text is treated as a localization key and looked up at draw time.
		GUI.Label (m_subtitleTextRect, LocalText.Get (m_text), guiskin.GetStyle (m_styleInSkin));
	}
	
	#endregion
}
