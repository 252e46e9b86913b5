/*
 * A ScriptableObject that lists the option sets a purchase grants. ApplyProduct and RemoveProduct
 * add or remove all of those sets inside one OptionManager batch and then save. Purchase forwards
 * to the active store through StoreItem, which Store.Awake links when that store becomes active.
 */
using UnityEngine;

/// <summary>
/// Description of the purchasable items and what happens when you get it
/// </summary>
public class Product : ScriptableObject
{
    [SerializeField]
    protected OptionSet[] m_appliedOptionSets = new OptionSet[0];
    
    public StoreItem StoreItem { get; set; }

    
    public virtual void ApplyProduct()
    {
        OptionManager.StartBatching();
        foreach (OptionSet os in m_appliedOptionSets)
        {
            OptionManager.Add(os);
        }
        OptionManager.EndBatching();
        OptionManager.Save();
    }
    
    public virtual void RemoveProduct()
    {
        OptionManager.StartBatching();
        foreach (OptionSet os in m_appliedOptionSets)
        {
            OptionManager.Remove(os);
        }
        OptionManager.EndBatching();
        OptionManager.Save();
    }
    
    public virtual void Purchase()
    {
        // StoreItem stays unset when no active store lists this product, so the call only logs an
        // error.
        if (!StoreItem)
        {
            Debug.LogError("There is no active store or it doesn't support this product");
            return;
        }
        
        Store.ActiveStore.Purchase(StoreItem);
    }
}
