// Stand-in for the game's Java class BFGLibAdapter (the Android bridge to the
// publisher's rating dialog, ads and Flurry analytics), reached through AndroidJavaClass.CallStatic.
// Ratings, ads and analytics go nowhere: each call is recorded in Calls. A rating opportunity asks
// the game for its own rating teaser through the callback named by setCallbackNames, as the adapter
// does on the device.
using System.Collections.Generic;
using UnityEngine;

namespace JavaClasses
{
	public static class BFGLibAdapter
	{
		public static List<string> Calls = new List<string>();
		static string s_objectName;
		static string s_method;

		public static void setCallbackNames(string objectName, string method)
		{
			Calls.Add("setCallbackNames(" + objectName + ", " + method + ")");
			s_objectName = objectName;
			s_method = method;
		}

		public static void ratingOpportunity()
		{
			Calls.Add("ratingOpportunity()");
			if (s_objectName != null)
				Player.UnitySendMessage(s_objectName, s_method, string.Empty);
		}

		public static void rateGameImmediately()
		{
			Calls.Add("rateGameImmediately()");
		}

		public static void flurryEvent(string eventName)
		{
			Calls.Add("flurryEvent(" + eventName + ")");
		}

		public static void showAds()
		{
			Calls.Add("showAds()");
		}

		public static void hideAds()
		{
			Calls.Add("hideAds()");
		}

		// Host call: the native side asks the game to go back to the title (sent to the BFGLib object).
		public static void ExitToTitle(string bfgLibObjectName)
		{
			Player.UnitySendMessage(bfgLibObjectName, "ExitToTitleIfPossible", string.Empty);
		}
	}
}
