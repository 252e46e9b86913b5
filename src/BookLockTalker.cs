using UnityEngine;
using System.Collections;

// this is a gross, but necessary, class because we need the locked book-item to be disabled, 
// and it contains the components that drive the book's verbal notices. So we pop these in to 
// have something alive on the locked object and do-hickey the calls to their behaviors we need
// to hear the book talk.
public class BookLockTalker : MonoBehaviour {

	private int m_talkCount = 0;
	// Lockouts held by lines still playing.
	private int m_heldLockouts = 0;
	public SubtitledAudio[] m_subtitle;

	public void OnEnable ()
	{
		// Re-enabling restarts the lines from the first one.
		m_talkCount = 0;
	}

	void OnDisable ()
	{
		// Disabling the object stops its lines' coroutines before their Subtract, so the
		// lockouts they hold are given back here.
		for (; m_heldLockouts > 0; m_heldLockouts--)
		{
			SkippableLockout.Subtract();
		}
	}
	
	void OnInputDown() 
	{
		// Each press plays the next line until all are used. The count only advances after a line
		// finishes, so a press during playback replays the same line.
		if (m_talkCount < m_subtitle.Length)
		{
			StartCoroutine(ChitChat());
		}
	}

	IEnumerator ChitChat() 
	{
		// Lockout is held for the subtitle's duration; OnDisable gives it back if the object is
		// disabled mid-line.
		int line = m_talkCount;
		SkippableLockout.Add();
		m_heldLockouts++;
		Subtitles.PlaySubtitle(m_subtitle[m_talkCount]);
		yield return new WaitForSeconds(m_subtitle[m_talkCount].Duration());
		SkippableLockout.Subtract();
		m_heldLockouts--;

		// A replay of the same line moves on to the next line only.
		m_talkCount = line + 1;
	}
}
