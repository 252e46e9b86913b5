/*
 * Acts as a single shared back control. Other code assigns a collider through the static
 * BackHotspot property, which fades the button sprite in, or out when the collider is null.
 * Presses and releases on the button are forwarded to that collider with the last input position.
 * Update shows the label only while the button is hovered and has a target. It also hides the
 * whole renderer while the book is open or the GUI is not interactive.
 */
using UnityEngine;

public class BackButton : GameGUIItem {
	private static BackButton s_instance;

	public Sprite m_labelSprite;
	
	private SpriteUV m_spriteUV;
	private SpriteUV m_labelSpriteUV;
	private Collider m_backHotspot;

	public static Collider BackHotspot 
	{
		// Both accessors go through s_instance, so Awake must already have run on a BackButton.
		get { return s_instance.m_backHotspot; }
		set { s_instance.Set(value); }
	}

	private void Set(Collider c)
	{
		m_backHotspot = c;
		
		if(c != null)
			GetComponent<Sprite>().FadeToSpriteUV(m_spriteUV, 0.5f);
		else
			GetComponent<Sprite>().FadeToSpriteUV(null, 0.5f);
	}

	// Sent by the main input when this is released.
	private void OnInputUp()
	{
		if(m_backHotspot != null)
			m_backHotspot.SendMessage("OnInputUp", HybridInput.LastInputPosition, SendMessageOptions.DontRequireReceiver);
	}	
	
	// Sent by the main input when this is pressed.
	private void OnInputDown()
	{
		if(m_backHotspot != null)
			m_backHotspot.SendMessage("OnInputDown", HybridInput.LastInputPosition, SendMessageOptions.DontRequireReceiver);
	}

	void Awake()
	{
		if(s_instance == null)
			s_instance = this; 
		else
			Debug.LogWarning("Multiple Instances of BackButton singleton.");

		// Caches the sprite's starting UV so that Set can fade back to it after an earlier fade to
		// null.
		m_spriteUV = GetComponent<Sprite>().GetSpriteUV();

		// Assign the label
		if(m_labelSprite)
		{
			m_labelSpriteUV = m_labelSprite.GetSpriteUV();
			m_labelSprite.SetSpriteUV(null);
		}
	}
	
	protected override void Update()
	{
		base.Update(); // Base class updates renderer.
		
		// Change the label.
		if(m_labelSprite)
		{
			if(HybridInput.LastHovered == gameObject && m_backHotspot != null)
			{
				m_labelSprite.SetSpriteUV(m_labelSpriteUV);
			}
			else
			{
				m_labelSprite.SetSpriteUV(null);
			}
		}

		// This replaces the renderer state that base.Update just set, so visibility follows the
		// book and interactivity rather than GameGUIManager.Visible.
		renderer.enabled = (!Book.Open && GameGUIManager.Interactive);
	}
}
