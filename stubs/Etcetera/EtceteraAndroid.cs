// Stand-in for Prime31 Etcetera's EtceteraAndroid (native Android web view). No page is opened:
// each call is recorded in Calls.
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public static List<string> Calls = new List<string>();

	public static void showWebView(string title, string url)
	{
		Calls.Add("showWebView(" + title + ", " + url + ")");
	}
}
