/*
 * Shows one popup message at a time through a single scene instance that the static ShowMessage
 * forwards to. The coroutine moves the object to the default layer, fades in the backdrop, fills
 * and shows the text and starts the emitters. After 0.33 s it fades in the continue sprite and
 * waits for OnInputUp to set the dismissed flag, then undoes each step. m_showing turns away a
 * second popup until the first is dismissed.
 */
using UnityEngine;
using System.Collections;


public class PopupMessageDisplay : MonoBehaviour
{
	public OnGUITextImage   text;

	public Sprite           m_backdropSprite;
	public SpriteUV         m_backdropSpriteUV;

	public Sprite           m_continueSprite;
	public SpriteUV         m_continueSpriteUV;

	public ParticleEmitter[] m_emitters;

	protected static PopupMessageDisplay s_instance;

	protected bool m_showing;
	protected bool m_dismissable;
	protected bool m_dismissed;


	/// <summary>
	/// Needs an instance to have run Awake first, as s_instance is used unchecked.
	/// </summary>
	public static void ShowMessage(PopupMessage pm)
	{
		s_instance._ShowMessage(pm);
	}
	

	protected virtual void _ShowMessage(PopupMessage pm)
	{
		if (m_showing)
		{
			Debug.LogWarning("Was already showing a popup message.");
		}
		else
		{
			StartCoroutine(MessageCoroutine(pm));
		}
	}


	protected virtual IEnumerator MessageCoroutine(PopupMessage pm)
	{
		m_showing = true;

		Layer.SetLayerRecursive(gameObject, Layer.DEFAULT);
		m_backdropSprite.FadeToSpriteUV(m_backdropSpriteUV, 0.25f);

		text.Visible = true;
		text.Text = LocalText.Get(pm.key);
		text.Image = pm.image;
		
		for (int i = 0; i < m_emitters.Length; ++i)
			m_emitters[i].emit = true;

		yield return new WaitForSeconds(0.33f);

		m_continueSprite.FadeToSpriteUV(m_continueSpriteUV, 0.25f);

		// m_dismissed is reset here because a later OnInputUp may have set it after an earlier
		// popup closed.
		m_dismissable = true;
		m_dismissed = false;
		
		while (!m_dismissed)
			yield return 1;

		text.Visible = false;
		m_backdropSprite.FadeToSpriteUV(null, 0.25f);
		m_continueSprite.FadeToSpriteUV(null, 0.25f);

		for (int i = 0; i < m_emitters.Length; ++i)
			m_emitters[i].emit = false;

		Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);

		m_showing = false;
	}
	

	protected virtual void Awake()
	{
		// Only the first instance receives ShowMessage calls; later ones still hide themselves
		// below.
		if (s_instance == null)
			s_instance = this;
		else
			Debug.Log("Multiple instances of PopupMessageDisplay.");

		Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);
		
		for (int i = 0; i < m_emitters.Length; ++i)
			m_emitters[i].emit = false;
		
		text.Visible = false;
		m_backdropSprite.SetSpriteUV(null);
		m_continueSprite.SetSpriteUV(null);
	}

	protected virtual void OnInputUp(Vector2 position)
	{
		if (m_dismissable)
			m_dismissed = true;
	}
}
