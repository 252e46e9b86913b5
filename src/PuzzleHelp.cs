/*
 * Shows the help button only while the registered puzzle has help available. A press forwards to
 * that puzzle. Setting RegisteredPuzzle refreshes the first instance's display.
 */
using UnityEngine;

public class PuzzleHelp : Button3D {
	
	public Sprite m_sprite;
	public SpriteUV m_spriteUV;
	
	// Singleton reference.
	private static PuzzleHelp s_instance;
	
	// Currently active puzzle.
	private static Puzzle s_currentPuzzle;
	
	// Registration method.  Don't touch s_currentPuzzle except from here.
	public static Puzzle RegisteredPuzzle {
		get { return s_currentPuzzle;}
		set { s_currentPuzzle = value; if(s_instance) s_instance.UpdateDisplay();}
	}
	
	Vector3 m_originalPosition;
	
	void OnButtonPressed() {
		if(RegisteredPuzzle != null) {
			RegisteredPuzzle.OnHelpRequest();
		}
	}
	
	void UpdateDisplay() {
		if(gameObject.active) {
			if(RegisteredPuzzle == null || !RegisteredPuzzle.HelpAvailable) {
				// Hidden by moving it 500 units right of where it was placed and blanking its
				// sprite, so it can't be hovered or pressed.
				transform.position = m_originalPosition + Vector3.right * 500f;
				m_sprite.SetSpriteUV(null);
			} else {
				transform.position = m_originalPosition;
				m_sprite.FadeToSpriteUV(m_spriteUV, 0.5f);
			}
		}
	}
	
	void OnLevelWasLoaded() {
		UpdateDisplay();
	}
	
	void Awake() {
		if(s_instance == null) {
			s_instance = this;
		} else {
			Debug.LogWarning("Multiple instances of PuzzleHelp");
		}
		// The original position must be recorded before UpdateDisplay uses it.
		m_originalPosition = transform.position;
		UpdateDisplay();
	}
}
