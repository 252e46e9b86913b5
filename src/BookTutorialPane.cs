/*
 * Fades its own sprite between its authored UV and nothing. It returns the Coroutine so callers
 * can yield on it.
 */
using UnityEngine;

public class BookTutorialPane : MonoBehaviour {
	public const float m_fadeTime = 0.25f;
	
	protected SpriteUV m_spriteUV;
	
	public Coroutine Show() {
		return GetComponent<Sprite>().FadeToSpriteUV(m_spriteUV, m_fadeTime);
	}
	
	public Coroutine Hide() {
		return GetComponent<Sprite>().FadeToSpriteUV(null, m_fadeTime);
	}
	
	protected void Start() {
		Sprite s = GetComponent<Sprite>();
		// Keeps the authored UV and clears the sprite, so every pane starts hidden.
		m_spriteUV = s.m_spriteUV;
		s.SetSpriteUV(null);
	}
}
