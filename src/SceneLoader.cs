/*
 * Fades the screen to black or white, loads a node by name, then fades back. A single
 * scene-resident instance runs the coroutines that do this work. The static entry points return
 * the fader's fading time so callers can wait for the fade. They return 0 and log an error when no
 * instance has started yet.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	private static SceneLoader s_instance;
	
	public static float LoadSceneThroughBlack(string sceneName)
	{
		if (s_instance == null)
		{
			Debug.LogError("SceneLoader has no instance.");
			return 0f;
		}
		
		s_instance.StartCoroutine(s_instance.Go(sceneName));
		return FullscreenFader.s_blackFadingTime;
	}
	public static float LoadSceneThroughWhite(string sceneName)
	{
		if (s_instance == null)
		{
			Debug.LogError("SceneLoader has no instance.");
			return 0f;
		}
		
		s_instance.StartCoroutine(s_instance.GoWhite(sceneName));
		return FullscreenFader.s_whiteFadingTime;
	}
	
	private System.Collections.IEnumerator Go(string sceneName)
	{
		SkippableLockout.Add();
		yield return FullscreenFader.FadeToBlack();
		AudioManager.SaveBGMTime();
		Node.LoadNode(sceneName);
		// The lockout is lifted after the node loads but before the fade back, so skipping is
		// blocked only while the screen fades out and the load runs.
		SkippableLockout.Subtract();
		yield return FullscreenFader.FadeFromBlack();
	}
	
	private System.Collections.IEnumerator GoWhite(string sceneName)
	{
		SkippableLockout.Add();
		yield return FullscreenFader.FadeToWhite();
		AudioManager.SaveBGMTime();
		Node.LoadNode(sceneName);
		SkippableLockout.Subtract();
		yield return FullscreenFader.FadeFromWhite();
	}
	
	private void Start()
	{
		// The first instance to start is kept. Later ones log a warning but stay in the scene
		// unregistered.
		if (s_instance != null)
			Debug.LogWarning("Multiple instances of SceneLoader");
		else
			s_instance = this;
	}
}
