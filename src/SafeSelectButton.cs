/*
 * Up/down arrow for one wheel: a release above the object's centre moves it one symbol forward,
 * and a release below moves it one back.
 */
using UnityEngine;

public class SafeSelectButton : MonoBehaviour {
	public SafeSelect m_selector;
	
	public AudioClip m_sfx;
	
	protected void OnInputUp( Vector2 pos ) {
		AudioManager.PlaySFX(m_sfx);
		if( pos.y > this.transform.position.y ) {
			m_selector.Move(1);
		}
		else {
			m_selector.Move(-1);
		}
	}
}
