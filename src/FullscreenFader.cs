using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton that fades a full-screen material; the static calls log an error and return null when
/// there is no instance.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class FullscreenFader : MonoBehaviour {

	public static float s_blackFadingTime = 0.4f;
	public static float s_whiteFadingTime = 0.4f;

	private static FullscreenFader s_instance;

	public static Coroutine FadeToBlack()
	{
		if(s_instance == null)
		{
			Debug.LogError("FullscreenFader has no instance.");
			return null;
		}
		
		return s_instance.StartCoroutine(s_instance.Fade(1.0f, s_blackFadingTime, Color.black));
	}

	public static Coroutine FadeFromBlack()
	{
		if(s_instance == null)
		{
			Debug.LogError("FullscreenFader has no instance.");
			return null;
		}
		
		return s_instance.StartCoroutine(s_instance.Fade(0.0f, s_blackFadingTime, Color.black));
	}

	public static Coroutine FadeToWhite()
	{
		if(s_instance == null)
		{
			Debug.LogError("FullscreenFader has no instance.");
			return null;
		}
		
		return s_instance.StartCoroutine(s_instance.Fade(1.0f, s_whiteFadingTime, Color.white));
	}

	public static Coroutine FadeFromWhite()
	{
		if(s_instance == null)
		{
			Debug.LogError("FullscreenFader has no instance.");
			return null;
		}
		
		// Fading from white always takes 1.0 second, not s_whiteFadingTime.
		return s_instance.StartCoroutine(s_instance.Fade(0.0f, 1.0f, Color.white));
	}

	public static Coroutine FadeCustom(float endAlpha, float duration, Color colour)
	{
		if(s_instance == null)
		{
			Debug.LogError("FullscreenFader has no instance.");
			return null;
		}
		
		return s_instance.StartCoroutine(s_instance.Fade(endAlpha, duration, colour));
	}

	// Performs a fade over time.
	private IEnumerator Fade(float destAlpha, float overTime, Color destColour)
	{
		// The start colour is read before the two frame waits.
		Color startColor = renderer.material.color;
		Color endColor = destColour;
		
		// Wait a frame so that a coroutine started this frame executes correctly.
		yield return 1;
		
		// Wait another frame because black has to render once for some reason.
		yield return 1;
		
		// When starting from black or white, set the color to full coloured but transparent.
		if(startColor.a == 0)
		{
			// A transparent start takes the target hue, so only alpha changes; for example, black
			// at 0 goes to black at 1.
			startColor = endColor;
			startColor.a = 0.0f;
		}	
		
		// Set up the dest color to fade to.
		endColor.a = destAlpha;
		
		float t=0.0f;
		// With overTime at zero the loop is skipped and the end colour is set at once.
		while(t < overTime)
		{
			renderer.material.color = Color.Lerp(startColor, endColor, Mathf.SmoothStep(0.0f, 1.0f, t / overTime));
			yield return 1;
			t+= Time.deltaTime;
		}
		
		// The loop stops before t / overTime reaches 1, so the exact end colour is set here.
		renderer.material.color = endColor;
	}

	void Awake( )
	{
		if( s_instance != null )
		{
			Debug.LogWarning( "Multiple instances of FullscreenFader." );
		}
		else
		{
			s_instance = this;
			// Keeps the material across scene loads. Only the first instance is registered.
			DontDestroyOnLoad(renderer.material);
		}
	}
}
