/*
 * A clickable knob that moves every gem on its ring of squares one step forward. On input release
 * it starts a coroutine that slides each gem from its square in m_cycle to the next square while
 * turning the knob by -90 degrees about z. It then rewrites each square's gem reference to match
 * and asks the parent puzzle to check for completion. A skippable lockout is held for the whole
 * move.
 */
using UnityEngine;
using System.Collections;

public class SlidePuzzleKnob : MonoBehaviour
{
	public const float m_slideTime = 0.6f;
	public SlidePuzzleSquare [] m_cycle;
	public AudioClip m_sfx;
	
	public SlidePuzzle ParentPuzzle { get; set; }
	
	public void OnInputUp (Vector2 position)
	{
		// An inactive MetaState blocks the turn; a knob with no MetaState always turns.
		if (GetComponent<MetaState> () && GetComponent<MetaState> ().State == MetaState.MetaStatus.MS_INACTIVE) {
			return;
		}
		StartCoroutine (Cycle ());
	}
	
	protected IEnumerator Cycle ()
	{
		AudioManager.PlaySFX (m_sfx);
		SkippableLockout.Add ();

		SlidePuzzleSquare [] endPosition = new SlidePuzzleSquare [m_cycle.Length];
		for (int i = 0; i < m_cycle.Length; i++) {
			// With four squares, the gem on square 0 goes to square 1, and the gem on square 3
			// wraps to square 0.
			endPosition [i] = m_cycle [(i + 1)%m_cycle.Length];
		}
		float startTime = Time.time, endTime = startTime + m_slideTime;
		
		Quaternion startRotation = transform.rotation, endRotation = Quaternion.Euler (transform.rotation.eulerAngles + new Vector3 (0f, 0f, -90f));
		
		do {
			yield return 1;
			
			float u = Mathfx.Cerp01 (1, -0.3f, Mathf.InverseLerp (startTime, endTime, Time.time));
			
			for (int i = 0; i < m_cycle.Length; i++) {
				m_cycle [i].m_gem.transform.position = m_cycle [i].transform.position * (1 - u) + endPosition [i].transform.position * u;
			}
			
			transform.rotation = Quaternion.Slerp (startRotation, endRotation, u);
			
		} while (Time.time < endTime);
		
		// Gems are copied out first so the reassignment reads the mapping from before the move
		// rather than partly overwritten values.
		SlidePuzzleGem [] temp = new SlidePuzzleGem [m_cycle.Length];
		for (int i = 0; i < m_cycle.Length; i++) {
			temp [i] = m_cycle [i].m_gem;
		}
		for (int i = 0; i < m_cycle.Length; i++) {
			endPosition [i].m_gem = temp [i];
		}
		
		SkippableLockout.Subtract ();
		
		ParentPuzzle.CheckCompleted ();
	}
}
