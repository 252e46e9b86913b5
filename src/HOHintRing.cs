using UnityEngine;

public class HOHintRing : MonoBehaviour {
	// used in editor, tune different hints to have different parameters
	public float m_rotateSpeed; // degrees per second
	public float m_lifeTime; // seconds alive
	public float m_fadeInTime; // duration of fade-in
	public float m_fadeOutTime; // duration of fade-out
	public float m_zoomInTime; // duration of zoom-in
	public float m_maxScale; // maximum scaling factor from zooming
	public Color m_color; // color

	// private/protected variables
	protected float m_timeAlive; // how long the ring has been alive
	protected float m_minEmission; // see below
	protected float m_maxEmission; // original ParticleEmitter parameters
	protected float m_minSize;// original ParticleEmitter parameters
	protected float m_maxSize;// original ParticleEmitter parameters
	
	/// <summary>
	/// Captures the emitter's authored values once so Update can scale from them rather than
	/// compounding.
	/// </summary>
	protected void Start() {
		// save particle emitter parameters that change with time
		m_minEmission = GetComponentInChildren<ParticleEmitter>().minEmission;
		m_maxEmission = GetComponentInChildren<ParticleEmitter>().maxEmission;
		m_minSize = GetComponentInChildren<ParticleEmitter>().minSize;
		m_maxSize = GetComponentInChildren<ParticleEmitter>().maxSize;

		// destroy self and all children after life time
		Destroy( gameObject, m_lifeTime + 3 );
	}

	protected void Update() {
		// update how long the ring is alive
		m_timeAlive += Time.deltaTime;

		// calculate fade-factor depending on fade-in, life time and fadeOut
		float fade;
		// Fade rises 0 to 1 over m_fadeInTime, holds at 1, then falls to 0 over the final
		// m_fadeOutTime; past m_lifeTime it clamps at 0.
		if ( m_timeAlive < m_fadeInTime )
			fade = m_timeAlive / m_fadeInTime;
		else if ( m_timeAlive > m_lifeTime - m_fadeOutTime )
			fade = Mathf.Max( 0, (m_lifeTime - m_timeAlive) / m_fadeOutTime );
		else
			fade = 1;

		// calculate scale-factor depending on max scale and normal scale
		float zoom = Mathf.SmoothStep( m_maxScale, 1, m_timeAlive / m_zoomInTime );
		transform.localScale = new Vector3( zoom, zoom, 1 );

		// rotate based on rotation speed
		transform.rotation = Quaternion.Euler( transform.rotation.eulerAngles - Vector3.forward * Time.deltaTime * m_rotateSpeed );

		// calculate magnify factor depending on how long it has been alive
		float magnify = Mathf.Sin( m_timeAlive*Mathf.PI );

		foreach (ParticleEmitter part in GetComponentsInChildren<ParticleEmitter>()) {
			part.minEmission = m_minEmission*fade;
			part.maxEmission = m_maxEmission*fade;
			part.minSize = m_minSize*zoom;
			part.maxSize = m_maxSize*zoom;
			part.emitterVelocityScale = magnify; // use the original parameers, scaled by trasparency and zoom
		}
	}
}
