// Stand-in for Prime31 Etcetera's EtceteraBinding (native iOS mail composer, alert and web page).
// Nothing is shown or sent: each call is recorded in Calls. No mail account is set up here, so
// isEmailAvailable answers false (as the plugin does off iOS), and the game shows its alert instead.
using System.Collections.Generic;

public static class EtceteraBinding
{
	public static List<string> Calls = new List<string>();

	public static bool isEmailAvailable()
	{
		Calls.Add("isEmailAvailable()");
		return false;
	}

	public static void showMailComposer(string toAddress, string subject, string body, bool isHTML)
	{
		Calls.Add("showMailComposer(" + toAddress + ", " + subject + ", " + body + ", " + isHTML + ")");
	}

	public static void showAlertWithTitleMessageAndButton(string title, string message, string buttonTitle)
	{
		Calls.Add("showAlertWithTitleMessageAndButton(" + title + ", " + message + ", " + buttonTitle + ")");
	}

	public static void showWebPage(string url)
	{
		Calls.Add("showWebPage(" + url + ")");
	}
}
