using UnityEngine;
using System.Collections.Generic;

public abstract class ItemUser : MonoBehaviour {
    public abstract ItemUsage TryUsing(InventoryItem item);
    public abstract List<InventoryItem> DesiredItems();
    protected virtual void Start() {
        // Registers in Start, after Awake, so InventoryDisplay's s_instance is set by then.
        InventoryDisplay.RegisterItemUser(this);
    }
    protected virtual void OnDisable() {
        InventoryDisplay.DeregisterItemUser(this);
    }
}
