/*
 * A book tab button. Pressing it while the GUI is interactive selects its tab, and Lit makes an
 * additive overlay pulse in and out.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Sprite))]
public class BookTabButton : GameGUIItem {
	public BookTab m_tab;
	public Book m_book;
	public Sprite m_additive;
	
	protected SpriteUV m_additiveSpriteUV;
	
	private void OnInputDown() {
		if(GameGUIManager.Interactive) {
			Book.CurrentTab = m_tab;
		}
	}
	
	private bool m_lit;
	private float m_fadeTime = 0.5f;
	public bool Lit {
		get { return m_lit;}
		set {
			bool oldval = m_lit;
			m_lit = value;
			// Only a change from false to true starts the pulse loop. Any other set fades the
			// overlay out.
			if(!oldval && gameObject.active && value && m_additive) {
				StartCoroutine(FadeCycle());
			} else if(gameObject.active && m_additive) {
				m_additive.FadeToSpriteUV(null, m_fadeTime);
			}
		}
	}
	
	protected IEnumerator FadeCycle() {
		// Lit is checked once per full in-and-out pulse, so turning it off ends the loop after the
		// current pulse.
		while(Lit) {
			yield return m_additive.FadeToSpriteUV(m_additiveSpriteUV, m_fadeTime);
			yield return m_additive.FadeToSpriteUV(null, m_fadeTime);
		}
	}
	
	protected void Awake() {
		if(m_additive) {
			// Keeps the overlay's authored UV for pulsing and blanks the sprite, so it starts
			// unseen.
			m_additiveSpriteUV = m_additive.GetSpriteUV();
			m_additive.SetSpriteUV(null);
		}
	}
}
