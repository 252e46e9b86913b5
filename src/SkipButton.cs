/*
 * The skip button. Static Show and Hide act on the last instance to awake, and a release triggers
 * a skip. Awake hides it first, so it starts non-interactive and unseen.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour {
	public static SkipButton m_instance;
	public float m_fadeTime;
	protected bool m_enabled = false;
	public SpriteUV m_spriteUV;
	
	public static void Show() {
		if(m_instance) {
			m_instance.InstanceShow();
		}
	}
	
	public static void Hide() {
		if(m_instance) {
			m_instance.InstanceHide();
		}
	}
	
	public static bool IsHovered() {
		return m_instance ? HybridInput.LastHovered == m_instance.gameObject : false;
	}
	
	public void OnInputUp() {
		SkipManager.TriggerSkip();
	}
	
	protected void Awake() {
		m_instance = this;
		Hide();
	}
	
	protected void InstanceShow() {
		// The layer switch is what lets the button receive input.
		Layer.SetLayerRecursive(gameObject, Layer.DEFAULT);
		m_enabled = true;
		Sprite s = GetComponent<Sprite>();
		// It fades only on an active object. Otherwise it sets the sprite at once.
		if(gameObject.active) {
			s.FadeToSpriteUV(m_spriteUV, m_fadeTime);
		} else {
			s.SetSpriteUV(m_spriteUV);
		}
	}
	
	protected void InstanceHide() {
		// Moving it to the non-interactive layer stops input while it fades out.
		Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);
		m_enabled = false;
		Sprite s = GetComponent<Sprite>();
		if(gameObject.active) {
			s.FadeToSpriteUV(null, m_fadeTime);
		} else {
			s.SetSpriteUV(null);
		}
	}
}
