/*
 * A parade item that on its first release flies into the inventory, sets its enabler at
 * m_enableIndex true, reports the pickup to ItemParade and hides its renderer; m_collected ignores
 * later releases.
 */
using UnityEngine;

[AddComponentMenu("Inventory/Item Parade Item")]
public class ItemParadeItem : MonoBehaviour {
    public InventoryItem m_item;
    public Sprite m_sprite;
    protected bool m_collected;
    public int m_enableIndex;
    public void OnInputUp(Vector2 inputPosition) {
        if(!m_collected) {
            m_collected = true;
            InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite);
            StateManager.Set(m_item.m_enablers[m_enableIndex], true);
            ItemParade.PickedUpItem();
            renderer.enabled = false;
        }
    }
}
