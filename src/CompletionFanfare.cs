/*
 * Plays a one-off completion effect. Go starts a coroutine that plays the sound, spawns the visual
 * effect prefab, waits for the length of its animation clip and then destroys it. Callers can
 * yield on the returned Coroutine to wait for all of this.
 */
using UnityEngine;
using System.Collections;

public class CompletionFanfare : MonoBehaviour {
	public GameObject m_visualEffect;
	public AudioClip m_soundEffect;

	private static CompletionFanfare s_instance;

	public static Coroutine Go()
	{
		return s_instance.StartCoroutine(s_instance.Animate());
	}

	private IEnumerator Animate()
	{
		// Start our sound effect.
		AudioManager.PlaySFX(m_soundEffect, true);

		// Without a visual effect, the coroutine ends right after starting the sound.
		if(m_visualEffect!=null)
		{
			// Create our visual effect.
			GameObject effect = (GameObject)Instantiate(m_visualEffect);
			
			// Play the animation.
			if(effect.animation)
				yield return new WaitForSeconds(effect.animation.clip.length);
			else
				Debug.Log("No animation in CompletionFanfare visual effect.");
			
			// Get rid of our visual effect.
			Destroy (effect);
		}
	}

	void Awake()
	{
		if(s_instance==null)
		{
			s_instance = this;
		}
		else
		{
			Debug.Log("Multiple instances of CompletionFanfare singleton.");
		}
	}
}
