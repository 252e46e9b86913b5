/*
 * On quit, reads the first line of a text file under the data folder. If that line parses as a URI
 * whose scheme contains "http", it is opened outside the editor. A missing file, a bad URI or a
 * read error only writes a log message.
 */
using UnityEngine;
using System.IO;
 

public class OpenWebpageOnQuit : MonoBehaviour
{
 
	protected const string m_URLFilePath = "TextAssets/quitURL.txt";

	void OnApplicationQuit()
	{
		string filePath = Application.dataPath+Path.DirectorySeparatorChar+m_URLFilePath;
 
		FileInfo file = new FileInfo(filePath);
		if(!file.Exists)
		{
			Debug.Log("No URL file found at: "+filePath);
			return;
		}
		
		try
		{
			StreamReader reader = file.OpenText();
			string urlToGoTo = reader.ReadLine();
			reader.Close();
			
			System.Uri uri = new System.Uri(urlToGoTo);
			// A substring match, so both "http" and "https" pass.
			if(uri.Scheme.IndexOf("http") < 0)
			{
				Debug.LogWarning("URL found, but is not a web address.");
				return;
			}

			if(Application.isEditor)
			{
				Debug.Log("Not going to URL because you're in the editor.");
			}
			else
			{
				Debug.Log("Going to URL: "+urlToGoTo);
				Application.OpenURL(urlToGoTo);
			}
		}
		catch(System.Exception exception)
		{
			Debug.LogWarning("URL file found, but there was a problem: "+exception);
		}
	}
}
