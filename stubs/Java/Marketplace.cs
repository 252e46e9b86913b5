// Stand-in for the game's Java class Marketplace (the Android billing bridge for the
// Google and Amazon stores), reached through UnityEngine.AndroidJavaClass.CallStatic. There is no
// market here: answers go back by UnitySendMessage, as the device sends them, to the store object
// that is present ("AndroidMarketStore" for Google, "AmazonStoreKit" for Amazon). A purchase is
// answered unpaid unless the host has called Pay(sku) (Reset() undoes it); Refund(sku) sends the
// store's refund or revocation. While the host sets Hold, answers wait (the player has not yet
// answered the store's dialog) until Answer(). Every call is recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

namespace JavaClasses
{
	public static class Marketplace
	{
		public const string kGoogle = "AndroidMarketStore";
		public const string kAmazon = "AmazonStoreKit";

		public static List<string> Calls = new List<string>();
		public static bool Hold;
		static List<string> s_paid = new List<string>();
		static List<string[]> s_held = new List<string[]>();

		// Host call: the store account has paid for this sku from now on.
		public static void Pay(string sku)
		{
			if (!s_paid.Contains(sku))
				s_paid.Add(sku);
		}

		// Host call: back to an unpaid account and no recorded calls.
		public static void Reset()
		{
			s_paid.Clear();
			Calls.Clear();
			Hold = false;
			s_held.Clear();
		}

		// Host call: the held answers go to the game.
		public static void Answer()
		{
			foreach (string[] m in s_held)
				Player.UnitySendMessage(m[0], m[1], m[2]);
			s_held.Clear();
		}

		static void Send(string objectName, string method, string arg)
		{
			if (Hold)
				s_held.Add(new[] { objectName, method, arg });
			else
				Player.UnitySendMessage(objectName, method, arg);
		}

		// Host call: the store refunds (Google) or revokes (Amazon) the sku.
		public static void Refund(string sku)
		{
			s_paid.Remove(sku);
			if (GameObject.Find(kAmazon))
				Send(kAmazon, "productRevocationReceived", sku);
			else
				Send(kGoogle, "OnPurchaseStateChange", sku + " REFUNDED");
		}

		public static void initiatePurchaseRequest(string sku)
		{
			Calls.Add("initiatePurchaseRequest(" + sku + ")");
			bool paid = s_paid.Contains(sku);
			if (GameObject.Find(kAmazon))
			{
				if (paid)
					Send(kAmazon, "productPurchased", sku + "|||receipt|||1");
				else
					Send(kAmazon, "productPurchaseFailed", "FAILED");
			}
			else if (paid)
			{
				Send(kGoogle, "OnRequestPurchaseResponse", "RESULT_OK");
				Send(kGoogle, "OnPurchaseStateChange", sku + " PURCHASED");
			}
			else
			{
				Send(kGoogle, "OnRequestPurchaseResponse", "RESULT_SERVICE_UNAVAILABLE");
			}
		}

		// Amazon only: the product's data, as a list of products split on "||||", fields on "|||".
		public static void initiateItemDataRequest(string sku)
		{
			Calls.Add("initiateItemDataRequest(" + sku + ")");
			Send(kAmazon, "productsReceived", sku);
		}
	}
}
