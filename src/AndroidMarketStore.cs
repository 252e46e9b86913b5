using UnityEngine;
using System;

/// <summary>
/// Our interface to Google's InApp purchasing service.
/// </summary>
public class AndroidMarketStore : Store
{
    /// <summary>
    /// Name of the java plugin class. (namespace.classname)
    /// </summary>
    public const string kJavaClass = "com.torreno.primate.Marketplace";
    
    // localizables
    [Localizable]
    public const string kProductUnavailableError = "Unable to purchase: Product currently unavailable.";
    [Localizable]
    public const string kPurchaseFailedError = "Purchase failed. Please try again.";
    [Localizable]
    public const string kMarketContactFailedError = "Purchase failed: could not connect to the Android Market";

    
    public override Store.StoreState State { get; protected set; }
    
    public override bool AllowManualRestore { get { return false; } }
    
    public AndroidMarketStore()
    {
    }

    public override void Purchase(StoreItem item)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            m_activePurchase = item;
            Debug.Log("Making native purchase call");
            State = Store.StoreState.Waiting;
            #if UNITY_ANDROID            
            using (AndroidJavaClass cls = new AndroidJavaClass(kJavaClass))
            {
                cls.CallStatic("initiatePurchaseRequest", item.Sku);     
            }
            #endif
        }
    }
    
    protected StoreItem m_activePurchase;
    
    public override void RestoreTransactions()
    {

    }
    
    
    protected override void Awake()
    {
        base.Awake();
        gameObject.name = GetType().ToString();
    }
    
#region NATIVE CALLBACK METHODS

    /// <summary>
    /// Called when UnityPlayerActivity has a response from the purchase request.
    /// An example of the responses can be found here:
    /// http://developer.android.com/guide/market/in-app-billing/in-app-billing.html#complete-purchase
    /// </summary>
    /// <param name='responseCode'>
    /// Response code
    /// </param>
    /// 
    public void OnRequestPurchaseResponse(string responseCode)
    {
        Debug.Log("Received request purchase response: " + responseCode);
        if (responseCode == "RESULT_OK")
        {
            // DO NOT Call delegateate to send success message here.
            // You should receive a PURCHASED message in
            // OnNativePurchaseStateChange
        }
        else if (responseCode == "RESULT_FAILED")
        {
            State = Store.StoreState.Available;
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kPurchaseFailedError));
            }
        }
        else if (responseCode == "RESULT_USER_CANCELED")
        {
            State = Store.StoreState.Available;
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Cancelled, null);
            }
        }
        else if (responseCode == "RESULT_SERVICE_UNAVAILABLE" ||
            responseCode == "RESULT_BILLING_UNAVAILABLE")
        {
            State = Store.StoreState.Available;
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kMarketContactFailedError));
            }
        }
        else if (responseCode == "RESULT_ITEM_UNAVAILABLE")
        {
            // Unlikely we will ever see this as it should never get to the
            // stage of making the purchase if the product is not marked as
            // available
            
            State = Store.StoreState.Available;
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kProductUnavailableError));
            }
        }
        else
        {
            State = Store.StoreState.Available;
            if (PurchaseCallback != null)
            {
                PurchaseCallback(Store.PurchaseState.Failed, LocalText.Get(kPurchaseFailedError));
            }
        }
    }
    
    // Called when IAB has any state transition relating to any SKU.
    //
    // info is in the form: {product SKU} {product state}.
    // For example:
    //   android.test.purchased PURCHASED
    public void OnPurchaseStateChange(string info)
    {
        Debug.Log("Received purchase state change: " + info);

        // Note that this string is separated by a space
        string[] infos = info.Split(' ');
        
        if (infos.Length != 2)
        {
            Debug.LogError("Malformed purchase state string");
        }
        else
        {
            string sku = infos[0];
            string state = infos[1];
            
            StoreItem purchasable = Array.Find(m_items, StoreItem.HasSku(sku));
            
            if (purchasable != null)
            {
                if (state == "PURCHASED")
                {
                    purchasable.Product.ApplyProduct();
                    if (purchasable == m_activePurchase && PurchaseCallback != null)
                    {
                        PurchaseCallback(Store.PurchaseState.Successful, null);
                        State = Store.StoreState.Available;
                    }
                }
                
                if (state == "CANCELED")
                {
                    if (purchasable == m_activePurchase && PurchaseCallback != null)
                    {
                        if (PurchaseCallback != null)
                        {
                            PurchaseCallback(Store.PurchaseState.Cancelled, null);
                        }
                        State = Store.StoreState.Available;
                    }
                }
                
                if (state == "REFUNDED")
                {
                    purchasable.Product.RemoveProduct();
                    if (purchasable == m_activePurchase && PurchaseCallback != null)
                    {
                        PurchaseCallback(Store.PurchaseState.Cancelled, null);
                        State = Store.StoreState.Available;
                    }
                }
            }
            else
            {
                Debug.LogWarning("No purchasable found with SKU " + sku);
            }
        }
    }
#endregion
}
