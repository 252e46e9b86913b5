/*
 * On the title screen, moves a particle object to an alternate position and hides it once the
 * newsletter has been sent. It removes itself when BFGLibSettings.EnableBFGLib is off.
 */
using UnityEngine;

[AddComponentMenu("Title/TeaserParticlePosition")]
public class TeaserParticlePosition : MonoBehaviour {
	public Vector3 m_alternatePosition;
	
	protected Vector3 m_normalPosition;
	
	protected void Awake() {
		// The starting position is kept for returning to when NewsletterSent is false.
		if(BFGLibSettings.EnableBFGLib)
			m_normalPosition = transform.position;
		else
			Destroy(gameObject);
	}
	
	protected void Update() {
		if(BFGLibSettings.EnableBFGLib) {
			// Checked every frame, so a send during the session takes effect at once.
			renderer.enabled = ! BFGLib.NewsletterSent;
			transform.position =
				BFGLib.NewsletterSent ? m_alternatePosition : m_normalPosition;
		}
	}
}
