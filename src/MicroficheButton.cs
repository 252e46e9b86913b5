/*
 * Submit button: releasing it closes the current zoomup and asks the microfiche to check the
 * dialled code.
 */
using UnityEngine;

public class MicroficheButton : MonoBehaviour {
	public Microfiche m_microfiche;

	protected void OnInputUp( Vector2 pos ) {
		Zoomup.Current.Close();
		m_microfiche.CheckCompleted();
	}
	
}
