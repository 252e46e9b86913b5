/*
 * Plays catch-up statue animations for tokens placed since the last visit. Two int variables count
 * the placed and the animated tokens. On Start, if placed exceeds animated, a coroutine under a
 * skippable lockout raises the animated count by one per crossfade period with a sound. It then
 * sets the ring variable in the special case noted below and resets the crossfade time.
 */
using UnityEngine;
using System.Collections;

public class WarStatue : MonoBehaviour
{
	public string m_tokenPlacedVar;
	public string m_tokenAnimatedVar;
	public AudioClip m_sfx;
	public string m_ringVar = "war_11_signetRingRevealed";
	public float m_crossfadeTime = 1f;
	public float m_fadeFactor = 0.5f;

	protected void Start ()
	{
		if (StateManager.GetInt (m_tokenPlacedVar) > StateManager.GetInt (m_tokenAnimatedVar)) {
			StartCoroutine (AnimateStatue ());
		}
	}
	
	protected IEnumerator AnimateStatue ()
	{
		SkippableLockout.Add ();
		
		yield return new WaitForSeconds (0.5f);
		
		// The crossfade is shortened by the clamped factor, so at the defaults each change fades
		// over 0.5 s within each 1 s step.
		Appearance.CrossfadeTime = m_crossfadeTime * Mathf.Clamp01 (m_fadeFactor);
		
		while (StateManager.GetInt (m_tokenPlacedVar) > StateManager.GetInt (m_tokenAnimatedVar)) {
			StateManager.Set (m_tokenAnimatedVar, StateManager.GetInt (m_tokenAnimatedVar) + 1);
			AudioManager.PlaySFX (m_sfx);
			yield return new WaitForSeconds (m_crossfadeTime);
		}
		
		// Special case! When the last token is added, the ring is revealed.
		if (StateManager.GetInt (m_tokenAnimatedVar) == 4) {
			StateManager.Set (m_ringVar, true);
		}
		
		Appearance.CrossfadeTime = 0f;
		
		SkippableLockout.Subtract ();
	}
}
