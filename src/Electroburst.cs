/*
 * Plays a sound and animates two electric sprites through one shared frame sequence while their
 * tint fades from m_blendMax to black. Type A fades the first sprite over the first second and the
 * second over the next second. Type B fades both together over two seconds. Both end by setting
 * the sprites to black.
 */
using UnityEngine;
using System.Collections;

public class Electroburst : MonoBehaviour {
	public AudioClip m_sfx;
	public Sprite m_elec1;
	public Sprite m_elec2;
	public SpriteSequence m_electricAnim;
	
	public float m_secsPerFrame = 0.1f;
	public Color m_blendMax = new Color( 0.455f, 0.5f, 0f, 0.5f );
	
	public void BurstTypeA() {
		AudioManager.PlaySFX( m_sfx );
		StartCoroutine( _BurstA() );
	}
	
	public void BurstTypeB() {
		AudioManager.PlaySFX( m_sfx );
		StartCoroutine( _BurstB() );
	}
	
	protected IEnumerator _BurstA() {
		float startTime = Time.time;
		float endTime1 = startTime + 1;
		float endTime2 = startTime + 2;
			
		do {
			// Frames cycle through the sequence: at 0.1 s per frame with 8 frames, 0.85 s in gives
			// floor(8.5) = 8, which wraps to frame 0.
			int frame = Mathf.FloorToInt( ( Time.time - startTime ) / m_secsPerFrame ) % m_electricAnim.sprites.Length;
				
			float u1 = Mathf.InverseLerp( startTime, endTime1, Time.time );
			// u2 stays 0 during the first second, so m_elec2 keeps the full blend until m_elec1
			// has faded out.
			float u2 = Mathf.InverseLerp( endTime1, endTime2, Time.time );
				
			m_elec1.SetSpriteUV( m_electricAnim.sprites[ frame ] );
			m_elec1.renderer.material.color = Color.Lerp( m_blendMax, Color.black, u1 );
				
			m_elec2.SetSpriteUV( m_electricAnim.sprites[ frame ] );
			m_elec2.renderer.material.color = Color.Lerp( m_blendMax, Color.black, u2 );
					
			yield return 1;
		} while ( Time.time < endTime2 );
			
		m_elec1.renderer.material.color = Color.black;
		m_elec2.renderer.material.color = Color.black;
	}
	
	protected IEnumerator _BurstB() {
		float startTime = Time.time;
		float endTime = startTime + 2;
			
		do {
			int frame = Mathf.FloorToInt( ( Time.time - startTime ) / m_secsPerFrame ) % m_electricAnim.sprites.Length;
				
			float u = Mathf.InverseLerp( startTime, endTime, Time.time );
				
			m_elec1.SetSpriteUV( m_electricAnim.sprites[ frame ] );
			m_elec1.renderer.material.color = Color.Lerp( m_blendMax, Color.black, u );
				
			m_elec2.SetSpriteUV( m_electricAnim.sprites[ frame ] );
			m_elec2.renderer.material.color = Color.Lerp( m_blendMax, Color.black, u );
					
			yield return 1;
		} while ( Time.time < endTime );
			
		m_elec1.renderer.material.color = Color.black;
		m_elec2.renderer.material.color = Color.black;
	}
}
