using UnityEngine;
using System.Collections;

// this is a gross, but necessary, class because we need the locked book-item to be disabled, 
// and it contains the components that drive the book's verbal notices. So we pop these in to 
// have something alive on the locked object and do-hickey the calls to their behaviors we need
// to hear the book talk.
public class BookLockTalker : MonoBehaviour {

	private int m_talkCount = 0;
	public SubtitledAudio[] m_subtitle;

	public void OnEnable ()
	{
		// Re-enabling restarts the lines from the first one.
		m_talkCount = 0;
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
		// Lockout is held for the subtitle's duration. If the object is disabled mid-line,
		// Subtract is never reached.
		SkippableLockout.Add();
		Subtitles.PlaySubtitle(m_subtitle[m_talkCount]);
		yield return new WaitForSeconds(m_subtitle[m_talkCount].Duration());
		SkippableLockout.Subtract();

		m_talkCount++;
	}
}
