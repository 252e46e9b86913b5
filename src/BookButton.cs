/*
 * Toggles the book from the icon press, opening it only once BookIsFixed is true, and swaps the
 * icon sprite whenever that state changes; Book.Open calls back into the static animation methods
 * through the instance that Awake stores.
 */
using UnityEngine;

public class BookButton : MonoBehaviour {
	public SpriteAnimation m_bookAnimation;
	public SpriteUV m_brokenBookSprite;
	public SpriteUV m_fixedBookSprite;
	
	public Sprite m_bookIconSprite;
	public Sprite m_bookGlowSprite;
	
	private static BookButton s_instance;
	
	private bool m_showingFixedBook;
	
	static public void AnimateBookOpen() {
		s_instance.m_bookAnimation.Play();
	}
	
	static public void AnimateBookClosed() {
		s_instance.m_bookAnimation.PlayBackwards();
	}
	
	void Awake() {
		s_instance = this;
	}
	
	void OnButtonPressed() {
		if(Book.Open == true) {
			Book.Open = false;
		} else if(Book.BookIsFixed == true && Book.Open == false) {
			Book.Open = true;
		}
	}
	
	/// <summary>
	/// The flag limits SetSpriteUV to frames where the fixed state differs from the sprite last
	/// set.
	/// </summary>
	void Update() {
		
		if(Book.BookIsFixed == true && m_showingFixedBook == false) {
			m_bookIconSprite.SetSpriteUV(m_fixedBookSprite);
			m_showingFixedBook = true;
		} else if(Book.BookIsFixed == false && m_showingFixedBook == true) {
			m_bookIconSprite.SetSpriteUV(m_brokenBookSprite);
			m_showingFixedBook = false;
		}
		
	}
}
