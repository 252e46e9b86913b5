/*
 * Keeps its GameObject inactive until allowed: enabling deactivates it unless m_allowActive is
 * set, and clearing the flag deactivates it at once.
 */
using UnityEngine;

public class StayInactive : MonoBehaviour
{
	public bool m_allowActive;

	public bool AllowActive {
		get {
			return m_allowActive;
		}
		set {
			if (!value) {
				gameObject.active = false;
			}
			m_allowActive = value;
		}
	}

	protected void OnEnable ()
	{
		if (!m_allowActive) {
			gameObject.active = false;
		}
	}
}
