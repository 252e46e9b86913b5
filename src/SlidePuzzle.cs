/*
 * Colour-matching slide puzzle that becomes active once the m_dolphinVar flag is set, checked when
 * the zoomup opens and through a state subscription. While active, CheckCompleted succeeds when
 * each square's gem matches that square's colour. Completion sets the solved flag and closes the
 * zoomup.
 */
using UnityEngine;
using System.Collections;

public class SlidePuzzle : Empress1Puzzle, IStateListener {
	public SlidePuzzleSquare[] m_squares;
	public SlidePuzzleKnob[] m_knobs;

	public string m_dolphinVar = "gdsouth_06_puzzleFixed";

	public void CheckCompleted() {
		// Checks made before the flag activates the puzzle are ignored.
		if(Active) {
			if( System.Array.TrueForAll(m_squares, (SlidePuzzleSquare sq) => {
				return sq.m_gem.m_color == sq.m_color;
			}) ) {
				StartCoroutine(OnCompleted());
			}
		}
	}
	
	public void OnStateChange() {
		if(StateManager.GetBool(m_dolphinVar))
			Active = true;
	}
	
	protected void Start() {
		foreach(SlidePuzzleKnob knob in m_knobs)
			knob.ParentPuzzle = this;
		StateManager.Subscribe(m_dolphinVar, this);
	}
	
	protected override IEnumerator OnCompleted() {
		yield return StartCoroutine(base.OnCompleted());
		StateManager.Set("gdsouth_06_solved", true);
		Zoomup.Current.Close();
	}
	
	protected void OnZoomupFinishedOpening() {
		if(StateManager.GetBool(m_dolphinVar))
			Active = true;
	}
	
	protected override void OnDisable() {
		// This pairs with the subscription in Start and leaves the puzzle inactive until it is
		// reopened with the flag set.
		StateManager.Unsubscribe(m_dolphinVar, this);
		Active = false;
	}
}
