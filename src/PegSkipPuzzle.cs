/*
 * Owns the row of pegs, answers index queries for them and sets up the start position.
 * ResetAnimation turns every peg off. With the power flag set, it then lights four blue pegs from
 * the left end and four red from the right, one pair every 0.4 s. Without power it runs a separate
 * action queue instead. The puzzle is solved when every peg shows its goal state.
 */
using UnityEngine;
using System.Collections;

public class PegSkipPuzzle : Empress1Puzzle {
	public PegSkipPeg[] m_pegs;
	public ActionQueue m_actionQueue;
	public ActionQueue m_noPowerActionQueue;

	public void CheckCompleted() {
		if( System.Array.TrueForAll(m_pegs, (PegSkipPeg peg)=>{
			return peg.State == peg.m_goalState;
		}) ) {
			StartCoroutine(OnCompleted());
		}
	}
	
	public void OnLever() {
		StartCoroutine(ResetAnimation());
	}
	
	public bool IsOnBoard(int index) {
		return 0 <= index && index < m_pegs.Length;
	}
	public PegSkipPeg PegAt(int index) {
		return m_pegs[index];
	}
	
	protected override IEnumerator OnCompleted() {
		yield return StartCoroutine(base.OnCompleted());
		m_actionQueue.MakeCritical();
		m_actionQueue.StartActionQueue();
	}
	
	protected IEnumerator ResetAnimation() {
		SkippableLockout.Add();
		foreach(PegSkipPeg peg in m_pegs)
			peg.State = PegState.OFF;
		if( StateManager.GetBool("science_07_powerOn") ) {
			// Exactly four pairs are lit, so at least eight pegs are needed; any pegs between the
			// two groups stay off.
			for(int i = 0; i < 4; ++i) {
				yield return new WaitForSeconds(0.4f);
				m_pegs[i].State = PegState.BLUE;
				m_pegs[m_pegs.Length-1-i].State = PegState.RED;
			}
		}
		else {
			m_noPowerActionQueue.StartActionQueue();
		}
		SkippableLockout.Subtract();
	}
	
	protected void Start() {
		foreach(PegSkipPeg peg in m_pegs)
			peg.ParentPuzzle = this;
	}
	
	protected void OnZoomupFinishedOpening() {
		// Opening the zoomup always replays the reset, but the puzzle only becomes active with
		// power.
		if( StateManager.GetBool("science_07_powerOn") )
			Active = true;
		StartCoroutine(ResetAnimation());
	}
}
