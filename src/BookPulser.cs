using UnityEngine;
using System.Collections;

public class BookPulser : MonoBehaviour {

	protected static BookPulser m_instance;
	
	public Sprite m_screenSprite;
	public Sprite m_glowSprite;
	
	protected SpriteUV m_glowSpriteUV;
	protected SpriteUV m_screenSpriteUV;

	public float m_pulseTime = 1;
	protected float m_screenPulseTime;
	
	protected bool m_animate;
	
	/// <summary>
	/// Go while already animating does nothing, so coroutines never stack. It needs an awake
	/// BookPulser.
	/// </summary>
	static public void Go() {
		if(m_instance.m_animate) {
			return;
		} else {
			m_instance.m_animate = true;
			
			m_instance.StartCoroutine(m_instance.AnimateScreen());
			m_instance.StartCoroutine(m_instance.AnimateGlow());
		}
	}
	
	/// <summary>
	/// The coroutines see this on their next frame, then clear the colours.
	/// </summary>
	static public void Stop() {
		m_instance.m_animate = false;
	}
	
	// Use this for initialization
	protected void Awake () {
		m_instance = this;
		
		// The screen pulse runs at twice the glow's rate.
		m_screenPulseTime = m_pulseTime * 0.5f;
		
		m_glowSpriteUV = m_glowSprite.GetSpriteUV();
		m_screenSpriteUV = m_screenSprite.GetSpriteUV();
	}
	
	protected void Start() {
		// Don't destroy the material on level load so
		// we don't have to set up every time we re-enter GI.
		m_glowSprite.renderer.material.color = new Color(0,0,0,0);
		DontDestroyOnLoad(m_glowSprite.renderer.material);
		
		m_screenSprite.renderer.material.color = new Color(0,0,0,0);
		DontDestroyOnLoad(m_screenSprite.renderer.material);
	}
	
	protected IEnumerator AnimateScreen() {
		float startTime = Time.time;
		
		while(m_animate) {
			// PingPong over half the period, normalised to 0..1. Alpha peaks at 0.5. With
			// m_pulseTime 1, the screen rises from 0 to 0.5 alpha in 0.5 s and falls back in 0.5 s.
			float percentage = Mathf.PingPong(Time.time - startTime, m_screenPulseTime) / m_screenPulseTime;
			
			m_screenSprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, percentage*0.5f);
			DontDestroyOnLoad(m_screenSprite.renderer.material);
			
			yield return 1;
		}
		
		m_screenSprite.renderer.material.color = new Color(0,0,0,0);
		DontDestroyOnLoad(m_screenSprite.renderer.material);
	}
	
	protected IEnumerator AnimateGlow() {
		float startTime = Time.time;
		
		while(m_animate) {
			float percentage = Mathf.PingPong(Time.time - startTime, m_pulseTime) / m_pulseTime;
			
			m_glowSprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, percentage*0.5f);
			DontDestroyOnLoad(m_glowSprite.renderer.material);
			
			yield return 1;
		}
		
		m_glowSprite.renderer.material.color = new Color(0,0,0,0);
		DontDestroyOnLoad(m_glowSprite.renderer.material);
	}
}
