using UnityEngine;
using System.Collections.Generic;

// Part of a set of hacks to make sure the puzzle meshes are above the generic item catcher
public class JigsawPuzzleItemCatcher : ItemUser {
    /// <summary>
    /// Accepted only if some unplaced piece wants this exact item.
    /// </summary>
    public override ItemUsage TryUsing(InventoryItem item) {
        if(GetComponent<JigsawPuzzle>().ItemUsedOnPuzzle(item)) {
            return ItemUsage.Accepted;
        }
        
        return ItemUsage.WrongItem;
    }

    public override List<InventoryItem> DesiredItems() {
        return GetComponent<JigsawPuzzle>().DesiredItems();
    }

    /// <summary>
    /// The catcher takes input only while an item is selected; otherwise layer 2 lets clicks reach
    /// the pieces.
    /// </summary>
    protected void Update() {
        if(InventoryDisplay.CurrentlySelectedItem == null ) {
            Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);
        } else {
            Layer.SetLayerRecursive(gameObject, Layer.DEFAULT);
        }
    }
}
