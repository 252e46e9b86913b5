/*
 * Checks a dialled microfiche code and runs the puzzle's completion. A button press calls
 * CheckCompleted, which starts a coroutine that plays the scroller's ramble and then compares
 * every digit with m_code. Success also needs all three science clue flags. The same clue test
 * picks the help voice line and the hint behaviour. The quest_has_crest flag marks the puzzle as
 * already solved.
 */
using UnityEngine;
using System.Collections;

public class Microfiche : Empress1Puzzle {
	public MicroficheDigit[] m_digits;
	public int[] m_code;
	public MicroficheScroller m_rambler;
	
	public Sprite m_incorrectImage;
	public SpriteUV m_correctImage;
	public SpriteUV[] m_incorrectSpriteUVs;
	
	public SubtitledAudio m_noClueHelpVoice;
	
	public AudioClip m_sfx;

	public void CheckCompleted() {
		// Once the crest flag is set, further submissions are ignored.
		if(StateManager.GetBool("quest_has_crest")) return;
		StartCoroutine(_CheckCompleted());
	}

	public override void OnHelpRequest() {
		if(Subtitles.IsPlaying) return;
		if(HasClues())
			Subtitles.PlaySubtitle(m_helpVoice);
		else
			Subtitles.PlaySubtitle(m_noClueHelpVoice);
	}
	
	/// <summary>
	/// Without the clues the hint falls through to a general hint; with them, a skip is offered
	/// only after m_skipTime has passed.
	/// </summary>
	public override HintMode GetHintMode() {
		if( !HasClues() )
			return HintMode.HINT;
		if( m_timePassed >= m_skipTime )
			return HintMode.SKIP;
		return HintMode.CANTSKIP;
	}
	
	public override HintUsageMode OnHintRequest() {
		if( !HasClues() )
			return HintUsageMode.FALLTHROUGH;
		if( m_timePassed >= m_skipTime ) {
			Skip();
			return HintUsageMode.CONSUME;
		}
		return HintUsageMode.FREE;
	}
	
	public bool HasClues() {
		return StateManager.GetBool("clue_science_1") && StateManager.GetBool("clue_science_2") && StateManager.GetBool("clue_science_3");
	}
	
	protected IEnumerator _CheckCompleted() {
		m_incorrectImage.FadeToSpriteUV(null, 0.3f);
		SkippableLockout.Add();
		// Ramble returns the scroll time (2.625 s by default), so this waits 2.325 s, taking off
		// the 0.3 s fade started above.
		yield return new WaitForSeconds(m_rambler.Ramble() - 0.3f);
		SkippableLockout.Subtract();
		bool correct = true;
		// Any mismatched digit fails the check; m_code is indexed per digit, so it needs at least
		// as many entries as m_digits.
		for(int i = 0; i < m_digits.Length; ++i) {
			if(m_digits[i].Value != m_code[i]) correct = false;
		}
		if(correct && HasClues()) {
			StartCoroutine(OnCompleted());
		}
		else {
			m_incorrectImage.FadeToSpriteUV(Randomx.Element(m_incorrectSpriteUVs), 0.3f);
		}
		// The sound plays on both success and failure.
		AudioManager.PlaySFX(m_sfx);
	}
	
	protected void Start() {
		// A puzzle solved earlier shows the correct image at once and is left inactive.
		if(StateManager.GetBool("quest_has_crest")) {
			m_incorrectImage.SetSpriteUV(m_correctImage);
		}
		else {
			Active = true;
		}
	}
	
	protected override IEnumerator OnCompleted() {
		SkippableLockout.Add();
		yield return m_incorrectImage.FadeToSpriteUV(m_correctImage, 0.3f);
		yield return new WaitForSeconds( 1.0f );
		SkippableLockout.Subtract();
		m_actionQueueOnCompleted.MakeCritical();
		m_actionQueueOnCompleted.StartActionQueue();
	}
	
}
