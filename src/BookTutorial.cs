/*
 * Steps the book through a list of tutorial states, one per Advance call. Each step moves the
 * advance button and switches the book tab. It fades all panes out, waits, then fades in that
 * state's panes. After the last state, the book closes and the tutorial is switched off.
 */
using UnityEngine;
using System.Collections;

public class BookTutorial : MonoBehaviour {
	public GameObject m_blocker;
	public GameObject m_button;
	public BookTutorialState[] m_states;
	public BookTutorialPane[] m_panes;
	
	/// <summary>
	/// Starts at -1 so the first Advance shows state 0.
	/// </summary>
	protected int m_stateIndex = -1;
	
	public IEnumerator Advance() {
		yield return 1;
		
		++m_stateIndex;

		if(m_stateIndex < m_states.Length) {
			BookTutorialState state = m_states[m_stateIndex];
			Layer.SetLayerRecursive(m_blocker.gameObject, Layer.DEFAULT);
			m_button.transform.localPosition = state.m_buttonLocation;
			// The button is made non-interactive while panes fade, so it can't start overlapping
			// advances, and it is restored at the end.
			Layer.SetLayerRecursive(m_button.gameObject, Layer.NON_INTERACTIVE);
			Book.CurrentTab = state.m_bookTab;
			foreach(BookTutorialPane btp in m_panes) {
				// Panes hide one after another, because each yield waits for that fade.
				yield return btp.Hide();
			}
			yield return new WaitForSeconds(0.5f);
			foreach(BookTutorialPane btp in state.m_show) {
				yield return btp.Show();
			}
			Layer.SetLayerRecursive(m_button.gameObject, Layer.DEFAULT);
		} else {
			Book.Open = false;
			Layer.SetLayerRecursive(m_blocker.gameObject, Layer.NON_INTERACTIVE);
			Layer.SetLayerRecursive(m_button.gameObject, Layer.NON_INTERACTIVE);
			foreach(BookTutorialPane btp in m_panes) {
				// The returned fades are not waited on here.
				btp.Hide();
			}
		}
	}
}
