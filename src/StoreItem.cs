using UnityEngine;
using System;

/// <summary>
/// Script object definition that ties the product to what is actually defined
/// in the store.
/// </summary>
public class StoreItem : ScriptableObject
{
    [SerializeField]
    protected string m_sku;
    
    [SerializeField]
    protected Product m_product;

    public static Predicate<StoreItem> HasSku(string sku)
    {
        // Exact, case-sensitive match, used to map a platform SKU back to its item.
        return ( i => i.Sku == sku );
    }
    
    public string Sku
    {
        get { return m_sku; }
    }
    public Product Product
    {
        get { return m_product; }
    }
}
