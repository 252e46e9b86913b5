/*
 * One repair spot: passes an item to the puzzle along with m_spot and reports Accepted or
 * WrongItem. Each frame it is interactive only while an inventory item is selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class HexCircuitItemCatcher : ItemUser
{
    public HexCircuitPuzzle m_puzzle;
    public int m_spot;
    
    public override ItemUsage TryUsing(InventoryItem item)
    {
        if (m_puzzle.ItemUsedOnPuzzle(item, m_spot))
        {
            return ItemUsage.Accepted;
        }
        return ItemUsage.WrongItem;
    }
    
    public override List<InventoryItem> DesiredItems() {
        return m_puzzle.DesiredItems();
    }
    
    protected void Update()
    {
        if (InventoryDisplay.CurrentlySelectedItem == null)
        {
            Layer.SetLayerRecursive(this.gameObject, Layer.NON_INTERACTIVE);
        }
        else
        {
            Layer.SetLayerRecursive(this.gameObject, Layer.DEFAULT);
        }
    }
}
