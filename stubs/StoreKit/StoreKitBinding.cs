// Stand-in for Prime31 StoreKit's StoreKitBinding (the iOS in-app purchase calls). There is no App
// Store here: a purchase is answered as failed, through StoreKitManager on the next frame, unless
// the host has called Pay(productId) for that product (Reset() undoes it). Restore answers each paid
// product as purchased, then finished. Every call is recorded in Calls.
using System.Collections.Generic;

public static class StoreKitBinding
{
	public static List<string> Calls = new List<string>();
	static List<string> s_paid = new List<string>();

	// Host call: the store account has paid for this product from now on.
	public static void Pay(string productId)
	{
		if (!s_paid.Contains(productId))
			s_paid.Add(productId);
	}

	// Host call: back to an unpaid account, no recorded calls and no listeners (a fresh process).
	public static void Reset()
	{
		s_paid.Clear();
		Calls.Clear();
		StoreKitManager.ClearListeners();
	}

	public static void purchaseProduct(string productId, int quantity)
	{
		Calls.Add("purchaseProduct(" + productId + ", " + quantity + ")");
		if (s_paid.Contains(productId))
			StoreKitManager.Send("productPurchased", productId + "|||receipt|||" + quantity);
		else
			StoreKitManager.Send("productPurchaseFailed", "Cannot connect to iTunes Store");
	}

	public static void restoreCompletedTransactions()
	{
		Calls.Add("restoreCompletedTransactions()");
		foreach (string productId in s_paid)
			StoreKitManager.Send("productPurchased", productId + "|||receipt|||1");
		StoreKitManager.Send("restoreCompletedTransactionsFinished", string.Empty);
	}
}
