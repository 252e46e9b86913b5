/*
 * Toggle puzzle whose pieces are flipped on and off and checked against their required states. It
 * listens to the placed-plunger count and becomes active once that count reaches five, unless
 * m_stateVar already marks it solved. Completion also needs the crest flag, which picks the help
 * voice and hint behaviour too. Once solved, the pieces become non-interactive, the overlays are
 * hidden and the action queue runs.
 */
using UnityEngine;
using System.Collections;
using Random=UnityEngine.Random;

public class PlungerPuzzle : Empress1Puzzle, IStateListener {
	public PlungerPuzzlePiece[] m_pieces;
	public GameObject m_overlays;
	public string m_stateVar = "gdsouth_23_solved";
	public ActionQueue m_actionQueue;
	
	public SubtitledAudio m_noClueHelpVoice;
	
	protected virtual void Start() {
		// The subscription makes later changes to the plunger count reach OnStateChange.
		StateManager.Subscribe("gdsouth_23_plungerPlacedCount", this);
		if( StateManager.GetInt("gdsouth_23_plungerPlacedCount") >= 5 && !StateManager.GetBool(m_stateVar) )
			Active = true;
		foreach(PlungerPuzzlePiece piece in m_pieces)
			piece.ParentPuzzle = this;
		// Reopening an already solved puzzle keeps the pieces inert.
		if(StateManager.GetBool(m_stateVar))
			DeactivateButtons();
	}

	public void CheckCompleted() {
		if( HasClue() ) {
			if( System.Array.TrueForAll(m_pieces, (PlungerPuzzlePiece ppp) => {
				return ppp.m_state == ppp.m_requiredState;
			}) ) {
				StartCoroutine(OnCompleted());
			}
		}
	}
	
	public void OnStateChange() {
		if( StateManager.GetInt("gdsouth_23_plungerPlacedCount") >= 5 )
			Active = true;
	}
	
	/// <summary>
	/// Without the crest the hint is a plain hint; with it, a skip is offered after m_skipTime.
	/// </summary>
	public override HintMode GetHintMode() {
		if( !HasClue() )
			return HintMode.HINT;
		if( m_timePassed >= m_skipTime )
			return HintMode.SKIP;
		return HintMode.CANTSKIP;
	}
	
	public override HintUsageMode OnHintRequest() {
		if( !HasClue() )
			return HintUsageMode.FALLTHROUGH;
		if( m_timePassed >= m_skipTime ) {
			Skip();
			return HintUsageMode.CONSUME;
		}
		return HintUsageMode.FREE;
	}
	
	public override void OnHelpRequest() {
		if(Subtitles.IsPlaying) return;
		if(HasClue()) {
			Subtitles.PlaySubtitle(m_helpVoice);
		}
		else {
			Subtitles.PlaySubtitle(m_noClueHelpVoice);
		}
	}
	
	protected override IEnumerator OnCompleted() {
		yield return StartCoroutine(base.OnCompleted());
		DeactivateButtons();
		m_overlays.SetActiveRecursively(false);
		m_actionQueue.MakeCritical();
		m_actionQueue.StartActionQueue();
	}
	
	protected bool HasClue() {
		return StateManager.GetBool("quest_has_crest");
	}
	
	protected void DeactivateButtons() {
		foreach(PlungerPuzzlePiece piece in m_pieces) {
			Layer.SetLayerRecursive( piece.gameObject, Layer.NON_INTERACTIVE);
		}
	}
	
}
