using UnityEngine;

/// <summary>
/// A large screen shows the full hidden-object list and needs no pinch zoom or book tutorial.
/// </summary>
public static class DisplayMetrics
{
	// The game's screens are laid out for 1024x768.
	const int LARGE_SCREEN_SHORT_SIDE = 768;

	public static bool LargeScreen
	{
		get { return Mathf.Min(Screen.width, Screen.height) >= LARGE_SCREEN_SHORT_SIDE; }
	}
}
