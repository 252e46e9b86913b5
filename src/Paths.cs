using System;
using System.IO;

/// <summary>
/// Where the game writes its data (profiles, prefs.ini, options.ini).
/// </summary>
public static class Paths
{
	public const string DataPathVariable = "GAME_DATA_PATH";

	/// <summary>
	/// The folder named by GAME_DATA_PATH, else "game-data" in the user's home (or the temp
	/// folder when there is no home); created when missing; ends with a directory separator.
	/// </summary>
	public static string GameAppDataPath
	{
		get
		{
			string path = Environment.GetEnvironmentVariable(DataPathVariable);
			if (string.IsNullOrEmpty(path))
			{
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				if (string.IsNullOrEmpty(home))
					home = Path.GetTempPath();
				path = Path.Combine(home, "game-data");
			}
			Directory.CreateDirectory(path);
			if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
				path += Path.DirectorySeparatorChar;
			return path;
		}
	}
}
