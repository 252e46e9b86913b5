using UnityEngine;

/// <summary>
/// Keeps Interactive implying Visible. Hiding sets Interactive to false, and that setter stops
/// there, so the setters never loop.
/// </summary>
public static class GameGUIManager {
	static private bool sInteractive = true;
	static private bool sVisible = true;

	static public bool Visible
	{
		get { return sVisible; }
		set
		{
			sVisible = value;
			
			// When things become invisible, they can no longer be interacted with.
			if(!value)
			{
				Interactive = false;
			}
		}
	}

	static public bool Interactive
	{
		get { return sInteractive; }
		set
		{
			sInteractive = value;
			
			// When things become interactive, they can no longer be invisible.
			if(value)
			{
				Visible = true;
			}
		}
	}

	/// <summary>
	/// Assigns the fields directly, bypassing the linked setters.
	/// </summary>
	static public void Reset()
	{
		sInteractive = true;
		sVisible = true;
	}
}
