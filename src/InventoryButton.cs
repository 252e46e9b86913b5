/*
 * A slot button that forwards presses and hovering to InventoryDisplay by slot number; presses are
 * ignored while GameGUIManager is not interactive.
 */
using UnityEngine;

public class InventoryButton : GameGUIItem {
    public int m_slotNumber = 0;
    public int SlotNumber {
        get {
            return m_slotNumber;
        }
    }
    public void OnInputDown() {
        if(GameGUIManager.Interactive) {
            InventoryDisplay.MouseDownOnSlot(m_slotNumber);
        }
    }
    protected override void Update() {
        base.Update();
        // Hover is polled each frame against HybridInput's last hovered object.
        if(HybridInput.LastHovered == gameObject) {
            InventoryDisplay.MouseOverSlot(m_slotNumber);
        }
    }
}
