/*
 * A scroll button for the inventory strip. It moves the scroll offset by m_scrollModifier when the
 * result stays within the display's bounds, then requests a rebuild.
 */
using UnityEngine;

public class InventoryScrollButton : Button3D {
	public int m_scrollModifier;
	public SpriteUV m_offSprite;
	public SpriteUV m_onSprite;
	
	public void SetState(bool state) {
		if(state) {
			GetComponent<Sprite>().SetSpriteUV(m_onSprite);
		} else {
			GetComponent<Sprite>().SetSpriteUV(m_offSprite);
		}
	}

	protected void OnButtonPressed() {
		int target = InventoryDisplay.ScrollOffset + m_scrollModifier;

		// The sign of the modifier picks which bound is checked, so a zero modifier never scrolls.
		// Example: offset 3, modifier -1, minimum 0 gives target 2, which is allowed.
		if((m_scrollModifier < 0 && target >= InventoryDisplay.MinScrollOffset) ||
			(m_scrollModifier > 0 && target <= InventoryDisplay.MaxScrollOffset)) {
			InventoryDisplay.ScrollOffset = target;
			InventoryDisplay.PleaseRebuildDisplay();
		}
	}
}
