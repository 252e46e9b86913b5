/*
 * The area-complete badge. Static calls act on the last instance to awake. Show and Hide jump
 * straight to the last or first frame, while Animate plays the animation. Hovering plays a label
 * animation forward, and leaving plays it in reverse.
 */
using UnityEngine;

public class NodeCompleteBadge : GameGUIItem {
	[Localizable]
	public const string kTextKey = "Area Complete";
	
	public Animation m_label;

	protected bool m_showingLabel = false;
	protected static NodeCompleteBadge m_instance;

	public static void Show() {
		if(!m_instance) return;
		// Play, set normalizedTime, Sample, then Stop poses the object at the end frame without
		// leaving the animation running.
		m_instance.animation.Play();
		foreach(AnimationState animstate in m_instance.animation) {
			animstate.normalizedTime = 1.0f;
		}
		m_instance.animation.Sample();
		m_instance.animation.Stop();
	}
	
	public static void Animate() {
		if(!m_instance) return;
		m_instance.animation.Play();
	}
	
	public static void Hide() {
		if(!m_instance) return;
		m_instance.animation.Play();
		foreach(AnimationState animstate in m_instance.animation) {
			animstate.normalizedTime = 0.0f;
		}
		m_instance.animation.Sample();
		m_instance.animation.Stop();
	}

	protected override void Update() {
		base.Update();
		if(!m_showingLabel && HybridInput.LastHovered == gameObject) {
			m_showingLabel = true;
			// The label plays forward on hover.
			m_label[m_label.clip.name].speed = 1.0f;
			m_label.Play();
		}
		if(m_showingLabel && HybridInput.LastHovered != gameObject) {
			m_showingLabel = false;
			m_label[m_label.clip.name].speed = -1.0f;
			// A reversed clip that has stopped must restart at its end, or it has nothing to play
			// back through.
			if(!m_label.IsPlaying(m_label.clip.name)) {
				m_label.Play();
				m_label[m_label.clip.name].normalizedTime = 1.0f;
			}
		}
	}

	protected void Awake() {
		m_instance = this;
		// Fills the child text from the localized "Area Complete" key.
		GetComponentInChildren<TextMesh>().text = LocalText.Get(kTextKey);
	}
}
