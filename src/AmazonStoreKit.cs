/*
 * Buys a single store item through a native Android marketplace class by way of a two-step
 * handshake. Purchase records the item in m_activePurchase, asks the native side for product data
 * and sets State to Waiting. The native side then calls the public lower-case methods by name.
 * productsReceived starts the actual purchase only if the requested sku came back. The purchase
 * callbacks then report through PurchaseCallback and reset State. Receipt and revocation callbacks
 * apply or remove products across m_items without looking at m_activePurchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmazonStoreKit : Store
{
    public const string kJavaClass = "com.torreno.primate.Marketplace";

    [Localizable]
    public const string kReceiptError = "Could not parse receipt";

    [Localizable]
    public const string kPurchaseFailedError = "Purchase failed. Please try again.";

    [Localizable]
    public const string kProductUnavailableError = "Unable to purchase: Product currently unavailable.";
    /// <summary>
    /// Set by Purchase and read by productsReceived, productPurchased and
    /// productPurchaseAlreadyEntitled to match the sku and apply the product; it is never cleared.
    /// </summary>
    protected StoreItem m_activePurchase;

    public override StoreState State { get; protected set; }

    public override bool AllowManualRestore
    {
        get { return false; }
    }

	/// <summary>
    /// Kicks off a purchase for an item
    /// </summary>
    /// <param name="item"></param>
    public override void Purchase(StoreItem item)
    {
        // Stored before the native request so that the callbacks it triggers can compare against
        // this item's Sku.
        m_activePurchase = item;
        RequestProductData(item.Sku);
        // Stays Waiting until one of the callbacks sets Available or Unavailable.
        State = StoreState.Waiting;
    }

	/// <summary>
    /// Unused
    /// </summary>
    public override void RestoreTransactions()
    {

    }

	/// <summary>
    /// Calls into the native android to active a purchase
    /// </summary>
    /// <param name="sku"></param>
    /// <param name="quantity"></param>
    protected void PurchaseProduct(string sku, int quantity)
    {
        // On any other platform no native call is made.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("Making native purchase call");
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("initiatePurchaseRequest", sku);
            }
        }
    }

	/// <summary>
    /// Calls into the native to request store data about a product.  This should be followed by a purchase callback
    /// </summary>
    /// <param name="sku"></param>
    protected void RequestProductData(string sku)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("Making native data request call");
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("initiateItemDataRequest", sku);
            }
        }
    }

    protected void Start()
    {
        // Renames the owning GameObject to the class name, e.g. "AmazonStoreKit".
        name = GetType().ToString();
        Debug.Log("AmazonStoreKit Active");
    }

	/// <summary>
    /// Callback from native
    /// </summary>
    /// <param name="returnValue"></param>
    public void productPurchased(string returnValue)
    {
        Debug.Log("Purchase complete " + returnValue);
        // Expects exactly three "|||"-separated fields, e.g. "pack|||x|||2" gives sku "pack" and
        // quantity 2; empty fields are dropped, so "pack||||||2" yields two entries and fails.
        string[] values = returnValue.Split(new string[] {"|||"}, System.StringSplitOptions.RemoveEmptyEntries);
        if (values.Length != 3)
        {
            if (PurchaseCallback != null)
                PurchaseCallback(PurchaseState.Failed, LocalText.Get(kReceiptError));
            State = StoreState.Available;
            return;
        }

        string sku = values[0];
        // int.Parse throws on a third field that is not an integer, leaving State unchanged.
        int quantity = int.Parse(values[2]);

        // Success needs both a positive quantity and a sku equal to the pending item's; anything
        // else is reported with the generic failure message.
        if(quantity > 0 && m_activePurchase.Sku == sku)
        {
            m_activePurchase.Product.ApplyProduct();

            if (PurchaseCallback != null)
                PurchaseCallback(PurchaseState.Successful, null);
        }
        else
        {
            if(PurchaseCallback != null)
                PurchaseCallback(PurchaseState.Failed, LocalText.Get(kPurchaseFailedError));
        }
        State = StoreState.Available;
    }

    /// <summary>
    /// Treated like a successful purchase; the pending item's product is applied without reading
    /// the response.
    /// </summary>
    public void productPurchaseAlreadyEntitled(string response)
    {
        Debug.Log("Purchase already owned");
        m_activePurchase.Product.ApplyProduct();

        if (PurchaseCallback != null)
            PurchaseCallback(PurchaseState.Successful, null);

        State = StoreState.Available;
    }

    public void productPurchaseFailed(string error)
    {
        Debug.Log("Purchase failed");
        if (PurchaseCallback != null)
            PurchaseCallback(PurchaseState.Failed, LocalText.Get(kPurchaseFailedError));
        State = StoreState.Available;
    }

    public void productPurchaseCancelled(string error)
    {
        Debug.Log("Purchase cancelled");
        if (PurchaseCallback != null)
            PurchaseCallback(PurchaseState.Cancelled, null);
        State = StoreState.Available;
    }

    public void productsReceived(string productString)
    {
        Debug.Log("Product data received");
        List<StoreKitProduct> unity = new List<StoreKitProduct>();
        // Products are separated by four bars, and each piece is parsed by
        // StoreKitProduct.productFromString.
        string[] products = productString.Split(new string[] { "||||" }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < products.Length; i++)
        {
            unity.Add(StoreKitProduct.productFromString(products[i]));
        }

        // The native purchase is only started when the returned data contains the pending sku,
        // always with quantity 1.
        if(unity.Find(skp => skp.productIdentifier == m_activePurchase.Sku) != null)
        {
            PurchaseProduct(m_activePurchase.Sku, 1);
        }
        else
        {
            if(PurchaseCallback != null)
                PurchaseCallback(PurchaseState.Failed, LocalText.Get(kProductUnavailableError));
        }
        // Runs on both branches, so State is already Available while the native purchase is still
        // in progress.
        State = StoreState.Available;
    }

    public void productsRequestDidFail(string error)
    {
        Debug.Log("Product data request failed");
        if (PurchaseCallback != null)
            PurchaseCallback(PurchaseState.Failed, null);
        // The only callback that leaves State Unavailable, and it reports failure with a null
        // message.
        State = StoreState.Unavailable;
    }

    /**
     * Receipt Receiver: sent when a product is granted by Amazon
     */
    public void productReceiptReceived(string response)
    {
        Debug.Log("Receipt:" + response);

        // Compares the whole response with each item's Sku, so every item with that sku gets
        // ApplyProduct.
        for (int i = 0; i < m_items.Length; i++)
        {
            if (response == m_items[i].Sku)
            {
                Debug.Log("Product granted: " + m_items[i].name);
                m_items[i].Product.ApplyProduct();
            }
        }
    }

    public void productRevocationReceived(string response)
    {
        Debug.Log("Revoked: " + response);

        // Mirrors productReceiptReceived but calls RemoveProduct on every matching item.
        for (int i = 0; i < m_items.Length; i++)
        {
            if (response == m_items[i].Sku)
            {
                Debug.Log("Product removed: " + m_items[i].name);
                m_items[i].Product.RemoveProduct();
            }
        }
    }
}
