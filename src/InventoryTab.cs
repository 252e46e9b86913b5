/*
 * Slides the inventory tab between its placed (up) position and a retracted one below it, and
 * draws a fading tooltip for the hovered item. The tab is up while any forced request is held or
 * the player opened it. Static calls go through the single scene instance, and profile resets or
 * scene loads snap it back down.
 */
using UnityEngine;
using System.Collections;

public class InventoryTab : MonoBehaviour, IProfileDependent {
	// Singleton reference.
	private static InventoryTab s_instance = null;
	/// <summary>
	/// Counts ForceUpInventory calls not yet matched by DoneForceUpInventory.
	/// </summary>
	private static int s_upCount = 0;
	private static bool s_playerUp = false;
	
	private bool m_transitioning;
	
	public Transform m_tabParent;
	public float m_retractDistance = 100f;
	public float m_transitionTime = 0.5f;
	
	public SpriteUV m_inventoryLabelUV;
	public SpriteUV m_closeLabelUV;
	public Sprite m_labelSprite;
	
	public float m_tooltipFadeInTime;
	public float m_tooltipFadeOutTime;
	public GUISkin m_guiskin;
	public Rect m_tooltipTextRect;
	public Sprite m_tooltipBacking;
	public SpriteUV m_tooltipBackingSpriteUV;
	public float m_mouseOutHeight;
	
	
	private Vector3 m_extendedPosition;
	private Vector3 m_retractedPosition;
	private int m_currentCoroutineID;
	
	protected bool m_tooltipActive = false;
	protected float m_tooltipAlpha = 0f;
	protected InventoryDisplayItem m_tooltipItem;
	
	protected bool m_backingDisplayed = false;
	
	public static void ForceUpInventory() {
		++s_upCount;
		s_instance.StartCoroutine(s_instance.AnimateTab());
	}
	
	public static void DoneForceUpInventory() {
		// Never drops below zero. The tab lowers only when no other reason keeps it up.
		s_upCount = Mathf.Max(0, s_upCount - 1);
		if(!OughtToBeUp)
			s_instance.StartCoroutine(s_instance.AnimateTab());
	}
	
	protected static void ResetTab() {
		if(s_instance != null) {
			s_instance.m_tabParent.position = s_instance.m_retractedPosition;
			s_upCount = 0;
			s_playerUp = false;
			s_instance.m_labelSprite.SetSpriteUV(s_instance.m_inventoryLabelUV);
		}
	}
	
	public static void SetTooltip(InventoryDisplayItem item) {
		s_instance.m_tooltipActive = (item != null);
		s_instance.m_tooltipItem = item;
	}
	
	private static bool OughtToBeUp {
		get { return s_upCount > 0 || s_playerUp;}
	}
	
	private int NewCoroutineID() {
		return ++m_currentCoroutineID;
	}
	
	/// <summary>
	/// Each run takes a new ID. An older run sees the mismatch after its next frame and stops, so
	/// the latest request wins. It starts from the current position, so a reversal mid-slide is
	/// smooth.
	/// </summary>
	private IEnumerator AnimateTab() {
		int myID = NewCoroutineID();
		m_currentCoroutineID = myID;
		m_transitioning = true;
		
		Vector3 startingPosition = m_tabParent.position;
		Vector3 endingPosition = OughtToBeUp ? m_extendedPosition : m_retractedPosition;
		
		m_labelSprite.FadeToSpriteUV(OughtToBeUp ? m_closeLabelUV : m_inventoryLabelUV, m_transitionTime);
		
		for(float lerpTime = 0.0f; lerpTime < m_transitionTime; lerpTime += Time.deltaTime) {
			m_tabParent.position = Vector3.Lerp(
					startingPosition, endingPosition,
					Mathf.SmoothStep(0f,1f,lerpTime / m_transitionTime));
			// Displayed items follow the tab, so the display is rebuilt every frame of the slide.
			InventoryDisplay.PleaseRebuildDisplay();
			yield return 1;
			if(myID != m_currentCoroutineID) {
				yield break;
			}
		}
		m_tabParent.position = endingPosition;
		m_transitioning = false;
	}
	
	public void OnButtonPressed() {
		if(!m_transitioning) {
			// Closing by hand also clears forced requests. Presses during a slide are ignored.
			if(OughtToBeUp) {
				s_upCount = 0;
				s_playerUp = false;
			} else {
				s_playerUp = true;
			}
			StartCoroutine(AnimateTab());
		}
	}
	
	private void Awake() {
		if(s_instance != null) {
			Debug.LogWarning("Multiple instances of InventoryTab singleton.");
		} else {
			s_instance = this;
		}
		
		ProfileManager.RegisterDependent(this);
		
		m_extendedPosition = m_tabParent.position;
		// Example: a placed y of 0 and a distance of 100 give a retracted y of -100. The tab
		// starts retracted.
		m_retractedPosition = m_tabParent.position + Vector3.down * m_retractDistance;
		m_tabParent.position = m_retractedPosition;
		m_transitioning = false;
		s_upCount = 0;
		s_playerUp = false;
		ResetTab();
	}
	
	public void ProfileReset() {
		ResetTab();
	}
	
	protected void OnLevelWasLoaded() {
		ResetTab();
	}
	
	protected void Update() {
		// The tooltip shows only while the tab is up. Opening the book cancels it, and it then
		// fades out through the else branch.
		if(m_tooltipActive && OughtToBeUp) {
			if(!m_backingDisplayed) {
				// m_backingDisplayed makes the backing fade once per show or hide, not once per
				// frame.
				m_tooltipBacking.FadeToSpriteUV(m_tooltipBackingSpriteUV, 0.5f);
				m_backingDisplayed = true;
			}
			
			if(Book.Open) {
				m_tooltipActive = false;
			}
			
			// A fade time of zero or less snaps the alpha instead of dividing by it.
			if(m_tooltipFadeInTime <= 0) {
				m_tooltipAlpha = 1f;
			} else {
				m_tooltipAlpha = Mathf.Clamp01(m_tooltipAlpha + Time.deltaTime/m_tooltipFadeInTime);
			}
		} else {
			if(m_backingDisplayed) {
				m_tooltipBacking.FadeToSpriteUV(null, 0.5f);
				m_backingDisplayed = false;
			}
			
			if(m_tooltipFadeOutTime <= 0) {
				m_tooltipAlpha = 0f;
				m_tooltipActive = false;
			} else {
				m_tooltipAlpha = Mathf.Clamp01(m_tooltipAlpha - Time.deltaTime/m_tooltipFadeOutTime);
			}
			// The item is kept until the fade-out ends, so OnGUI can still draw the fading text.
			if(m_tooltipAlpha == 0f) {
				m_tooltipActive = false;
				m_tooltipItem = null;
			}
		}
	}
	
	protected void OnGUI() {
		if(m_tooltipItem == null || m_tooltipItem.item == null)
			return;
		GUI.matrix = SystemGUI.AdjustedMatrix;
		GUI.skin = m_guiskin;
		GUI.color = new Color(1f,1f,1f,m_tooltipAlpha);
		GUI.Label(m_tooltipTextRect, LocalText.Get(m_tooltipItem.item.m_name));
	}
}
