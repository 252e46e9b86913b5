using UnityEngine;

public class StreamingAssets {

	protected static string m_path = null;

	static public string Path
	{
		get
		{
			if(m_path == null)
			{
				LoadPath();
			}
			
			return m_path;
		}
	}
	
	// Reloads the path whenever it is called.
	protected static void LoadPath()
	{
		// Cached after the first call; the result is a jar URL into the package at dataPath.
		m_path = "jar:file://" + Application.dataPath + "!/assets/";
	}
}
