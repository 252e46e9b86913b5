/*
 * Rocker switch that steps one digit: a release above the object's centre adds one, and a release
 * below subtracts one, both wrapping within 0–9.
 */
using UnityEngine;

public class MicroficheRocker : MonoBehaviour {
	public MicroficheDigit m_digit;
	
	public AudioClip m_sfxUp;
	public AudioClip m_sfxDown;
	
	protected void OnInputUp( Vector2 pos ) {
		if( pos.y > this.transform.position.y) {
			m_digit.Value = (m_digit.Value + 1) % 10;
			AudioManager.PlaySFX(m_sfxUp);
		}
		else {
			// Adding 9 modulo 10 subtracts one without going negative: 0 becomes 9.
			m_digit.Value = (m_digit.Value + 9) % 10;
			AudioManager.PlaySFX(m_sfxDown);
		}
	}
}
