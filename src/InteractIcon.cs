/*
 * Fades an icon's material alpha toward 0.7 on Show and toward 0 on Hide. Each frame the alpha
 * changes by the frame time divided by the fade time, then snaps to the target once it reaches or
 * passes it.
 */
using UnityEngine;

public class InteractIcon : MonoBehaviour {
	protected float m_targetAlpha;
	protected float m_currentAlpha;
	protected bool m_fadeIn;
	protected bool m_fadeOut;

	public float m_fadeInTime = 0.1f;
	public float m_fadeOutTime = 0.5f;
	
	public void Show()
	{
		m_targetAlpha = 0.7f;
		m_fadeIn = true;
		m_fadeOut = false;
	}

	public void Hide()
	{
		m_targetAlpha = 0.0f;
		m_fadeIn = false;
		m_fadeOut = true;
	}

	protected void Update( )
	{
		bool fading = m_fadeIn || m_fadeOut;
		if(m_fadeOut)
		{
			if(m_currentAlpha > m_targetAlpha)
			{
				// With m_fadeOutTime at 0.5, alpha drops by 2 per second, so fading out from 0.7
				// takes about 0.35 seconds.
				m_currentAlpha -= Time.deltaTime / m_fadeOutTime;
			}
			else
			{
				m_fadeOut = false;
				m_currentAlpha = m_targetAlpha;
			}
		}
		
		if(m_fadeIn)
		{
			if(m_currentAlpha < m_targetAlpha)
			{
				m_currentAlpha += Time.deltaTime / m_fadeInTime;
			}
			else
			{
				m_fadeIn = false;
				m_currentAlpha = m_targetAlpha;
			}
		}
		
		// The material is written only while a fade is active, the frame it snaps to its target included.
		if(fading)
		{
			// Multiplying the whole colour by 0.5 also halves the alpha, so a finished Show gives
			// an alpha of 0.35.
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, m_currentAlpha) * 0.5f;
		}
	}

	protected void Start()
	{
		renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f) * 0.5f;
	}
}
