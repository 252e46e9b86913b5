/*
 * Flashes every sprite in m_sprites white at random moments and fades them back to black. Update
 * starts a fade coroutine once the scheduled time passes. It then draws the next delay from an
 * exponential distribution, so flashes come on average every m_expectedPeriod seconds.
 */
using UnityEngine;
using System.Collections;

public class BombGlow : MonoBehaviour {
    public float m_fadeTime = 0.25f;
    public Color m_fullColor = Color.white;

    public float m_expectedPeriod;
    public Sprite[] m_sprites;

    protected float m_nextBoltTime;
	
	protected float m_startTime;
	
	protected void Start() {
		foreach ( Sprite s in m_sprites )
			s.renderer.material.color = Color.black;
	}
	
	protected void Update() {
		if ( Time.time > m_nextBoltTime) {
			m_startTime = Time.time;
			StartCoroutine( LightningBolt() );
			// Exponential delay: Random.value 0.5 gives -ln 0.5 ≈ 0.69, so the next flash comes
			// 0.69 × m_expectedPeriod seconds later.
			m_nextBoltTime = Time.time + -Mathf.Log(Random.value)*m_expectedPeriod;
		}
	}
	
	protected IEnumerator LightningBolt() {
        float startTime = m_startTime;
		float endTime = m_startTime + m_fadeTime;
		bool zero = true;
		
		while ( Time.time < endTime ) {
			// m_startTime changes when a newer flash begins, so this fade stops and leaves the
			// colors to the newer one without blackening them.
			if ( m_startTime != startTime) {
				zero = false;
				break;
			}
			foreach ( Sprite bolt in m_sprites )
				bolt.renderer.material.color = Color.Lerp( m_fullColor, Color.black, Mathf.InverseLerp( startTime, endTime, Time.time ) );
			
			yield return 1;
		}
		
		if ( zero )
			foreach ( Sprite bolt in m_sprites )
				bolt.renderer.material.color = Color.black;
	}
}
