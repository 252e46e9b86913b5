/*
 * A popup variant for summaries that adds a separate continue label. Its coroutine moves the
 * object to the default layer, fades in the backdrop, shows the localized message and image, and
 * starts the emitters. After 0.33 s it reveals the continue prompt and waits until dismissed. It
 * then reverses each of those steps and returns the object to the non-interactive layer.
 */
using UnityEngine;
using System.Collections;

public class SummaryDisplay : PopupMessageDisplay
{
	public OnGUITextImage m_continueText;
	public const string m_continueTextKey = "Continue";

	protected override IEnumerator MessageCoroutine (PopupMessage pm)
	{
		m_showing = true;
		
		Layer.SetLayerRecursive (gameObject, Layer.DEFAULT);
		m_backdropSprite.FadeToSpriteUV (m_backdropSpriteUV, 0.25f);
		text.Visible = true;
		text.Text = LocalText.Get (Stringx.InterpretEscapeStrings (pm.key));
		text.Image = pm.image;
		for (int i = 0; i < m_emitters.Length; i++) {
			m_emitters [i].emit = true;
		}
		
		yield return new WaitForSeconds (0.33f);
		m_continueSprite.FadeToSpriteUV (m_continueSpriteUV, 0.25f);
		m_continueText.Visible = true;
		m_dismissable = true;
		m_dismissed = false;
		while (!m_dismissed) {
			yield return 1;
		}
		
		text.Visible = false;
		m_continueText.Visible = false;
		m_backdropSprite.FadeToSpriteUV (null, 0.25f);
		m_continueSprite.FadeToSpriteUV (null, 0.25f);
		
		for (int i = 0; i < m_emitters.Length; i++) {
			m_emitters [i].emit = false;
		}
		
		Layer.SetLayerRecursive (gameObject, Layer.NON_INTERACTIVE);
		
		m_showing = false;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		
		m_continueText.Visible = false;
	}
	
	protected void Start ()
	{
		// Localized once at start, since the key is constant.
		m_continueText.Text = LocalText.Get (m_continueTextKey);
	}
}
