/*
 * Flashes one sprite at a time at random intervals between m_minInterval and m_maxInterval. Each
 * flash plays a sound and fades from m_fullColor to black over m_fadeTime. While enabled, and when
 * m_watchVar is set, the component follows that boolean state variable. Halt cuts running and
 * later fades to black until Enabled is set true again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lightning : MonoBehaviour, IStateListener {
	public float m_minInterval = 0.2f;
	public float m_maxInterval = 1.8f;
	
	public float m_fadeTime = 0.25f;
	public Color m_fullColor = Color.white;
	
	public AudioClip[] m_sfx;
	public Sprite[] m_sprites;
	public bool m_enabled = true;
	public string m_watchVar = string.Empty;
	
	public bool Enabled {
		get { return m_enabled; }
		// Setting this true also lifts an earlier Halt.
		set {
			m_enabled = value;
			if (value)
				m_halt = false;
		}
	}
	
	protected float m_nextBoltTime;
	protected int m_nextBoltIndex;
	/// <summary>
	/// Holds the start time of the latest fade for each sprite, so an older fade on the same sprite
	/// sees the newer one and stops touching it.
	/// </summary>
	protected Dictionary<Sprite, float> m_timestamps = new Dictionary<Sprite, float>();
	protected bool m_halt;
	
	public void Halt() {
		m_halt = true;
	}
	
	public void OnStateChange() {
		Enabled = StateManager.GetBool( m_watchVar );
	}
	
	protected void Start() {
		foreach ( Sprite s in m_sprites )
			s.renderer.material.color = Color.black;
	}
	
	protected void Update() {
		if ( m_enabled && Time.time > m_nextBoltTime ) {
			StartCoroutine( LightningBolt() );
			m_nextBoltTime = Time.time + Random.Range( m_minInterval, m_maxInterval );
			
			// The coroutine has already read the index before its first yield, so this picks the
			// sprite for the following bolt. The step is 1 or 2, since the int Random.Range
			// excludes its max. With three or more sprites, the same one never flashes twice in a
			// row; for example, index 2 of 3 moves to 0 or 1.
			m_nextBoltIndex = ( m_nextBoltIndex + Random.Range( 1, 3 ) ) % m_sprites.Length;
		}
	}
	
	protected IEnumerator LightningBolt() {
		AudioManager.PlaySFX( m_sfx );
		
		Sprite bolt = m_sprites[ m_nextBoltIndex ];
        float startTime = Time.time;
		float endTime = Time.time + m_fadeTime;
		m_timestamps[ bolt ] = startTime;
		bool zero = true;
		
		while ( Time.time < endTime ) {
			if ( m_timestamps[ bolt ] != startTime) {
				zero = false;
				break;
			}
			
			// Halt ends the fade early; zero stays true, so the sprite goes black at once.
			if ( m_halt )
				break;
			
			bolt.renderer.material.color = Color.Lerp( m_fullColor, Color.black, Mathf.InverseLerp( startTime, endTime, Time.time ) );
			
			yield return 1;
		}
		
		if ( zero )
			bolt.renderer.material.color = Color.black;
	}
	
	protected void OnEnable() {
		// Subscribes on every enable, so a change made while disabled is taken up too.
		if ( m_watchVar != string.Empty ) {
			StateManager.Subscribe( m_watchVar, this );
			Enabled = StateManager.GetBool( m_watchVar );
		}
	}
	
	protected void OnDisable() {
		if ( m_watchVar != string.Empty )
			 StateManager.Unsubscribe( m_watchVar, this );
	}
}
