/*
 * Lever that resets the peg puzzle: it plays its animation and sound, waits two seconds under the
 * skip lockout, then calls the puzzle's OnLever.
 */
using UnityEngine;
using System.Collections;

public class PegSkipLever : MonoBehaviour {
	public PegSkipPuzzle m_puzzle;
	public AudioClip m_sfx;
	
	protected void OnInputUp( Vector2 pos ) {
		StartCoroutine(ResetAnimation());
	}
	
	protected IEnumerator ResetAnimation() {
		SkippableLockout.Add();
		AudioManager.PlaySFX(m_sfx);
		animation.Play();
		yield return new WaitForSeconds(2.0f);
		m_puzzle.OnLever();
		SkippableLockout.Subtract();
	}
}
