/*
 * Connects the shared Store contract to StoreKit by calling StoreKitBinding and listening to
 * StoreKitManager events. Purchase and RestoreTransactions start native work and set State to
 * Waiting. The event handlers, attached in Start and detached in OnDestroy, report outcomes
 * through PurchaseCallback and move State back to Available or Unavailable. m_activePurchase holds
 * the item the player asked for. A success for that SKU fires the callback, while a success for
 * any other configured SKU only applies its product.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Our interface to Apple iTunes InApp purchasing service.
/// </summary>
public class IOSStore : Store
{
    
    // localizables
    [Localizable]
    public const string kProductUnavailableError = "Unable to purchase: Product currently unavailable.";
    [Localizable]
    public const string kPurchaseFailedError = "Purchase failed. Please try again.";

    public override Store.StoreState State { get; protected set; }
    
    /// <summary>
    /// Returning true makes the upgrade screen draw its "Already Paid?" button, which calls
    /// RestoreTransactions.
    /// </summary>
    public override bool AllowManualRestore { get { return true; } }
    
    public override void Purchase(StoreItem item)
    {
        // The pending item is recorded before the native call so that purchaseSuccessful and
        // productListReceived can match the returned SKU against it.
        m_activePurchase = item;
        State = Store.StoreState.Waiting;
        StoreKitBinding.purchaseProduct( item.Sku, 1 );
    }
    
    public override void RestoreTransactions()
    {
        // Without any network, State goes straight to Unavailable and no native call is made. The
        // upgrade screen then shows its store-unreachable message instead of the waiting spinner.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            State = Store.StoreState.Waiting;
            StoreKitBinding.restoreCompletedTransactions();
        }
        else
        {
            State = Store.StoreState.Unavailable;
        }
    }
    
    protected void Start()
    {
        // Every handler added here is removed in OnDestroy. The static events would otherwise keep
        // this component referenced and keep calling it after it is destroyed.
        StoreKitManager.purchaseSuccessful += purchaseSuccessful;
        
        StoreKitManager.purchaseCancelled += purchaseCancelled;
        
        StoreKitManager.purchaseFailed += purchaseFailed;
        
        StoreKitManager.productListReceived += productListReceived;
        
        StoreKitManager.productListRequestFailed += productListRequestFailed;
        
        StoreKitManager.restoreTransactionsFailed += restoreTransactionsFailed;
        
        StoreKitManager.restoreTransactionsFinished += restoreTransactionsFinished;
    }
    
    protected void OnDestroy()
    {
        StoreKitManager.purchaseSuccessful -= purchaseSuccessful;
        
        StoreKitManager.purchaseCancelled -= purchaseCancelled;
        
        StoreKitManager.purchaseFailed -= purchaseFailed;
        
        StoreKitManager.productListReceived -= productListReceived;
        
        StoreKitManager.productListRequestFailed -= productListRequestFailed;
        
        StoreKitManager.restoreTransactionsFailed -= restoreTransactionsFailed;
        
        StoreKitManager.restoreTransactionsFinished -= restoreTransactionsFinished;
        
        
    }

    protected void productListReceived(List<StoreKitProduct> productList)
    {
        Debug.Log("Product list received (" + productList.Count + " products)");
        
        // If the pending SKU is in the returned list, the purchase is requested again. Otherwise
        // the caller is told the product is unavailable and the pending item is cleared, while
        // State is left unchanged.
        StoreKitProduct product = productList.Find( delegate(StoreKitProduct skp) { return skp.productIdentifier == m_activePurchase.Sku; });
        
        if (product != null)
        {
            StoreKitBinding.purchaseProduct( m_activePurchase.Sku, 1 );
        }
        else
        {
            // Preference is a localizable error message
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kProductUnavailableError));
            }
            m_activePurchase = null;
        }
    }
    protected void productListRequestFailed( string error )
    {
        Debug.Log ("productListRequestFailed: " + error);
        
        // A failed product list request marks the store Unavailable and drops the pending item.
        State = Store.StoreState.Unavailable;
        m_activePurchase = null;
    }
    
    protected void purchaseFailed( string error )
    {
        Debug.Log ("purchase failed with error: " + error);
        
        if (PurchaseCallback != null)
        {
            // Preference is to add a localizable error message
            PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kPurchaseFailedError));
        }
        
        // Failure and cancellation both return State to Available and clear the pending item, so
        // the purchase buttons are drawn again.
        State = Store.StoreState.Available;
        m_activePurchase = null;
    }

    protected void purchaseCancelled( string error )
    {
        Debug.Log ("purchase cancelled with message: " + error);
        if (PurchaseCallback != null)
        {
            PurchaseCallback(Store.PurchaseState.Cancelled, null);
        }
        
        State = Store.StoreState.Available;
        m_activePurchase = null;
    }
    
    
    protected void purchaseSuccessful( string productIdentifier, string receipt, int quantity)
    {
        Debug.Log("purchased product: " + productIdentifier + ", quantity: " + quantity);

        // Events that report a quantity below one are ignored.
        if (quantity >= 1)
        {
            StoreItem purchasable = Array.Find(m_items, StoreItem.HasSku(productIdentifier));
            
            if (purchasable != null)
            {
                // The product is applied for any configured SKU. For example, a restore that
                // reports the unlock SKU while m_activePurchase is null applies the unlock without
                // firing the callback. State then stays Waiting until restoreTransactionsFinished
                // sets it to Available.
                purchasable.Product.ApplyProduct();
                if (m_activePurchase != null && m_activePurchase.Sku == productIdentifier)
                {
                    if (PurchaseCallback != null)
                    {
                        PurchaseCallback(Store.PurchaseState.Successful, null);
                    }
                    m_activePurchase = null;
                    State = Store.StoreState.Available;
                }
            }
        }
    }
    
    protected void restoreTransactionsFailed( string error )
    {
        Debug.Log("restore transactions failed with error : " + error);
        
        // A failed restore leaves the store Unavailable, not Available.
        State = Store.StoreState.Unavailable;
    }

    protected void restoreTransactionsFinished()
    {
        Debug.Log("Restored transactions successfully");

        State = Store.StoreState.Available;
    }

    protected StoreItem m_activePurchase;

}
