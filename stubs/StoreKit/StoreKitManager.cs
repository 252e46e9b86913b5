// Stand-in for Prime31 StoreKit's StoreKitManager: the object named "StoreKitManager" that receives
// the native StoreKit messages (UnitySendMessage) and raises the static events the game listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitManager : MonoBehaviour
{
#pragma warning disable CS0067, CS0414 // the game subscribes to all of them; the stand-in raises only those it answers with
	public static event Action<string, string, int> purchaseSuccessful;
	public static event Action<string> purchaseCancelled;
	public static event Action<string> purchaseFailed;
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> productListRequestFailed;
	public static event Action<string> restoreTransactionsFailed;
	public static event Action restoreTransactionsFinished;
#pragma warning restore CS0067

	// A fresh process: no listeners (StoreKitBinding.Reset).
	internal static void ClearListeners()
	{
		purchaseSuccessful = null; purchaseCancelled = null; purchaseFailed = null; productListReceived = null;
		productListRequestFailed = null; restoreTransactionsFailed = null; restoreTransactionsFinished = null;
	}

	// Sends a native message to the manager object, made (and kept across scenes) when missing.
	internal static void Send(string method, string arg)
	{
		if (!GameObject.Find("StoreKitManager"))
			DontDestroyOnLoad(new GameObject("StoreKitManager", typeof(StoreKitManager)));
		Player.UnitySendMessage("StoreKitManager", method, arg);
	}

	// "productIdentifier|||receipt|||quantity"
	public void productPurchased(string returnValue)
	{
		string[] parts = returnValue.Split(new string[] { "|||" }, StringSplitOptions.None);
		if (purchaseSuccessful != null)
			purchaseSuccessful(parts[0], parts[1], int.Parse(parts[2]));
	}

	public void productPurchaseFailed(string error)
	{
		if (purchaseFailed != null)
			purchaseFailed(error);
	}

	public void restoreCompletedTransactionsFinished(string empty)
	{
		if (restoreTransactionsFinished != null)
			restoreTransactionsFinished();
	}
}
