// Stand-in for the game's Java class ForcedKeyboardManager (the Android soft keyboard
// used to type a profile name), reached through AndroidJavaClass.CallStatic. The host types into the
// open entry (Type) and presses enter (Enter); enter closes the keyboard and sends the text to the
// object and method named in Start, by UnitySendMessage, as the device does.
using UnityEngine;

namespace JavaClasses
{
	public static class ForcedKeyboardManager
	{
		static int s_maxLength;
		static string s_objectName;
		static string s_method;
		static string s_text = string.Empty;

		// True while the keyboard is up, taking typed text.
		public static bool IsOpen { get; private set; }

		public static void Start(int maxLength, string objectName, string method)
		{
			s_maxLength = maxLength;
			s_objectName = objectName;
			s_method = method;
		}

		// Opens the keyboard on a fresh, empty entry.
		public static void NewEntry()
		{
			s_text = string.Empty;
			IsOpen = true;
		}

		public static void DismissEntry()
		{
			IsOpen = false;
		}

		public static string GetText()
		{
			return s_text;
		}

		// Host call: typed text goes to the open entry, up to the maximum length.
		public static void Type(string text)
		{
			s_text += text;
			if (s_maxLength > 0 && s_text.Length > s_maxLength)
				s_text = s_text.Substring(0, s_maxLength);
		}

		// Host call: the enter key commits the entry.
		public static void Enter()
		{
			if (!IsOpen)
				return;
			IsOpen = false;
			if (s_objectName != null)
				Player.UnitySendMessage(s_objectName, s_method, s_text);
		}
	}
}
