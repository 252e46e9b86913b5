/// <summary>
/// Shared settings of the state-driven appearance swaps.
/// </summary>
public static class Appearance
{
	/// <summary>
	/// Seconds an appearance takes to cross-fade to its new look; 0 swaps at once.
	/// </summary>
	public static float CrossfadeTime = 0f;
}
