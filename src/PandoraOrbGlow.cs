/*
 * Pulses the renderer's color between two tints on a cosine wave. Double switches it for good to
 * faster, brighter pulses.
 */
using UnityEngine;

public class PandoraOrbGlow : MonoBehaviour {
	public const float m_pulseRate = 1;
	public const float m_fastPulseRate = 3;
	
	protected float m_cycle;
	protected bool m_doubled;
	
	public void Double() {
		m_doubled = true;
	}
	
	private void Update() {
		m_cycle += Time.deltaTime;
		
		// The cosine runs at 2 rad/s normally, a period of about 3.14 s; once doubled it runs at 6
		// rad/s, about 1.05 s.
		float u = Mathf.InverseLerp( -1, 1, Mathf.Cos( 2 * m_cycle * ( ( m_doubled )? ( m_fastPulseRate ) : ( m_pulseRate ) ) ) );
		
		if ( m_doubled ) {
			renderer.material.color = Color.Lerp(
				new Color( 0.5f, 0.5f, 0.5f, 0.5f ),
				new Color( 1.0f, 0.75f, 0.75f, 1.0f ),
				u
			);
		} else {
			renderer.material.color = Color.Lerp(
				new Color( 0.5f, 0.5f, 0.5f, 0 ),
				Color.white * 0.5f,
				u
			);
		}
	}
}
