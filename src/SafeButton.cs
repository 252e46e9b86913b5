/*
 * Open button for a safe: each press checks whether every selector shows its goal symbol while the
 * puzzle is active. On a match it completes, and otherwise it spins all selectors to random
 * symbols. The three north clue flags pick the help voice and decide whether hints fall through or
 * offer a skip after m_skipTime. Completion runs the action queue.
 */
using UnityEngine;
using System.Collections;

public class SafeButton : Empress1Puzzle {
	public SafeSelect[] m_selectors;
	public ActionQueue m_actionQueue;
	
	public AudioClip m_sfx;
	
	public SubtitledAudio m_noClueHelpVoice;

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
	
	public override void OnHelpRequest() {
		if(!Subtitles.IsPlaying) {
			if(HasClues())
				Subtitles.PlaySubtitle(m_helpVoice);
			else
				Subtitles.PlaySubtitle(m_noClueHelpVoice);
		}
	}
	
	protected void OnInputDown( Vector2 pos ) {
		AudioManager.PlaySFX(m_sfx);
		animation.Play();
		// A wrong guess scrambles every selector, so the whole code must be entered again.
		if( Active && System.Array.TrueForAll(m_selectors, (SafeSelect s)=>s.m_symbol == s.m_goalSymbol) ) {
			StartCoroutine( OnCompleted() );
		}
		else {
			foreach(SafeSelect selector in m_selectors)
				selector.Randomize();
		}
	}
	
	protected void OnZoomupFinishedOpening() {
		// Presses only count as attempts once the zoomup has finished opening.
		Active = true;
	}
	
	protected bool HasClues() {
		return StateManager.GetBool("clue_gdnorth_1") && StateManager.GetBool("clue_gdnorth_2") && StateManager.GetBool("clue_gdnorth_3");
	}
	
	protected override IEnumerator OnCompleted() {
		yield return StartCoroutine(base.OnCompleted());
		m_actionQueue.MakeCritical();
		m_actionQueue.StartActionQueue();
	}
}
