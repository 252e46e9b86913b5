/*
 * Two-state plunger: each release flips m_state, plays the sprite animation forwards or backwards,
 * shows or hides the linked overlay with a sound, and asks the puzzle to check for completion.
 */
using UnityEngine;

public class PlungerPuzzlePiece : MonoBehaviour {
	public bool m_state;
	public bool m_requiredState;
	public GameObject m_linkedOverlay;
	
	public AudioClip m_enableSFX;
	public AudioClip m_disableSFX;
	
	public PlungerPuzzle ParentPuzzle { get; set; }
	
	public void OnInputUp( Vector2 position ) {
		if(!m_state) {
			m_state = true;
			GetComponent<SpriteAnimation>().Play();
			m_linkedOverlay.active = true;
			AudioManager.PlaySFX(m_enableSFX);
		}
		else {
			m_state = false;
			GetComponent<SpriteAnimation>().PlayBackwards();
			m_linkedOverlay.active = false;
			AudioManager.PlaySFX(m_disableSFX);
		}
		
		// The check runs after every toggle, in either direction.
		ParentPuzzle.CheckCompleted();
	}
}
