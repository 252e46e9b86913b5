using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Handles the essential functions of one of our internal stores.
/// </summary>
public abstract class Store : MonoBehaviour
{
    /// <summary>
    /// What to do when a purchase is completed, to be defined by the level script
    /// </summary>
    public delegate void OnPurchaseCompleted(PurchaseState state, string message);
    
    #region Enums
    /// <summary>
    /// what the store's current state is, whether it's it's can be used, how much time it needs to respond.
    /// </summary>
    public enum StoreState
    {
        Available,
        Unavailable,
        Waiting
    }
    
    /// <summary>
    /// Outcome of a purchase
    /// </summary>
    public enum PurchaseState
    {
        Failed,
        Cancelled,
        Successful
    }
    #endregion
    // Everything static            
    
    /// <summary>
    /// Reference assigned at instantiation
    /// </summary>
    public static Store ActiveStore { get; protected set; }
    
    /// <summary>
    /// Every store should have it's current state maintained in this variable so that
    /// it can communicate with the GUI
    /// </summary>
    public abstract StoreState State { get; protected set; }


    // Non static all the way
    
    /// <summary>
    /// Assigned by the In App Purchase script, this is dependent on if the user hit the button or
    /// if the level requested that the entire store should restore itself.
    /// </summary>
    public OnPurchaseCompleted PurchaseCallback { get; set; }

    /// <summary>
    /// Does this store support manual restore?
    /// </summary>
    public abstract bool AllowManualRestore { get; }
    
    /// <summary>
    /// Requests that the store make the specified purchase asynchronously. The PurchaseCallback
    /// method then handles the outcome.
    /// </summary>
    public abstract void Purchase(StoreItem item);
    
    /// <summary>
    /// Restores transactions. Purchases made by the player that are present on the device username/password (not
    /// the active device id) will be made available to the activeDeviceId.
    /// </summary>
    public abstract void RestoreTransactions();
    
    /// <summary>
    /// Member variable declaration
    /// </summary>
    [SerializeField]
    protected StoreItem[] m_items;
    
    /// <summary>
    /// Stores what kind of store this is. This allows the runtime storekind to
    /// control what kind of store actually exists in the game at runtime.
    /// </summary>
    [SerializeField]
    protected StoreSettings.StoreKind m_storeKind;
    
    /// <summary>
    /// Utility method that simply checks whether a store supports this product.
    /// </summary>
    public bool HasPurchaseMethodForProduct(Product product)
    {
        return Array.Exists<StoreItem>(m_items, x => x.Product == product);
    }
    

    /// <summary>
    /// Handles subclass-specific object instantiation
    /// </summary>
    protected virtual void Awake()
    {
        // Each store object whose kind differs from the configured kind destroys itself. At most
        // one survives per kind.
        if (StoreSettings.ActiveStoreKind != m_storeKind)
        {
            // Destroy takes effect at frame end, so subclass Awake code after base.Awake still
            // runs.
            GameObject.Destroy(gameObject);
        }
        else if (m_storeKind == StoreSettings.StoreKind.None)
        {
            // Reached only when the configured kind is also None. In that case ActiveStore is not
            // assigned here.
            Debug.LogError(name + " has storekind = None, which is not allowed");
            Destroy(gameObject);
        }
        else
        {
            // If two stores share the active kind, the last to wake wins.
            ActiveStore = this;
            Debug.Log(name + " became active store for StoreKind " + StoreSettings.ActiveStoreKind);
            foreach (StoreItem item in m_items)
            {
                // This back-link lets Product.Purchase find its item. A product listed twice keeps
                // the last item.
                item.Product.StoreItem = item;
            }
            // Starts Available without contacting the platform store.
            State = StoreState.Available;
        }
    }
}
