/*
 * Base for objects that take inventory items: subclasses say which items they want and how they
 * respond to one, and the base keeps them registered with InventoryDisplay while they are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ItemUser : MonoBehaviour {
    public abstract ItemUsage TryUsing(InventoryItem item);
    public abstract List<InventoryItem> DesiredItems();
    private bool m_started = false;
    protected virtual void Start() {
        InventoryDisplay.RegisterItemUser(this);
        m_started = true;
    }
    protected virtual void OnEnable() {
        // Enabled again after a disable deregistered it; the first time, Start registers.
        if(m_started) {
            InventoryDisplay.RegisterItemUser(this);
        }
    }
    /// <summary>
    /// Overrides of these methods must call the base, or registration and deregistration stop
    /// matching.
    /// </summary>
    protected virtual void OnDisable() {
        InventoryDisplay.DeregisterItemUser(this);
    }
}
