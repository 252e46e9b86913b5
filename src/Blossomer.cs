/*
 * Shows a row of blossom sprites driven by one integer state variable, and plays an animation when
 * the variable is 1. While the value is 0 or 1, every blossom is blanked. At 1, a coroutine fades
 * the blossoms back one by one, moves the collect sprite and plays its animation, then sets the
 * variable to 2. At 2, later changes leave the sprites alone.
 */
using UnityEngine;
using System.Collections;

public class Blossomer : MonoBehaviour, IStateListener
{
	public string m_blossomVar;
	public Sprite[] m_blossoms;
	public Sprite m_collectBlossom;
	public AudioClip[] m_sfx;
	public PopupMessage m_summary;

	protected SpriteUV[] m_savedUVs;
	
	public void OnStateChange()
	{
		if(StateManager.GetInt(m_blossomVar) <= 1)
		{
			for(int i = 0; i < m_blossoms.Length; i++)
			{
				m_blossoms[i].SetSpriteUV(null);
			}
		}
		
		if(StateManager.GetInt(m_blossomVar) == 1)
		{
			StartCoroutine(AnimateBlossoms());
		}
	}

	
	protected void Start()
	{
		// The UVs must be captured before the first OnStateChange call, which clears them; without
		// this the fade would have nothing to return to.
		m_savedUVs = new SpriteUV[m_blossoms.Length];
		for(int i = 0; i < m_savedUVs.Length; i++)
		{
			m_savedUVs[i] = m_blossoms[i].GetSpriteUV();
		}
		
		OnStateChange();
		StateManager.Subscribe(m_blossomVar, this);
	}

	
	protected IEnumerator AnimateBlossoms()
	{
		// Holds the lockout for the whole sequence and releases it only after the variable is set
		// to 2.
		SkippableLockout.Add();
		
		yield return new WaitForSeconds(0.6f);
		
		AudioManager.PlaySFX(m_sfx);
		for(int i = 0; i < m_blossoms.Length; i++)
		{
			yield return m_blossoms[i].FadeToSpriteUV(m_savedUVs[i], 0.5f);
		}
		
		AudioManager.PlaySFX(m_sfx);
		float startTime = Time.time;
		float endTime = Time.time + 0.5f;
		Vector3 startPosition = m_collectBlossom.transform.position;
		while(Time.time < endTime)
		{
			// This moves the sprite toward (0,0,-2000) over half a second; e.g. 0.25 s in,
			// InverseLerp gives 0.5, so it is halfway there.
			m_collectBlossom.transform.position = Vector3.Lerp(startPosition, new Vector3(0.0f, 0.0f, -2000.0f), Mathf.InverseLerp(startTime, endTime, Time.time));
			yield return 1;
		}
		
		m_collectBlossom.animation.Play();
		yield return new WaitForSeconds(3.0f);
		
		m_collectBlossom.SetSpriteUV(null);

		StateManager.Set(m_blossomVar, 2);

		SkippableLockout.Subtract();
		
		if(m_summary != null)
		{
			PopupMessageDisplay.ShowMessage(m_summary);
		}		
	}
	
	protected void OnEnable()
	{
		// Start makes the first subscription, after saving the UVs; this makes it again after a
		// disable.
		if(m_savedUVs != null)
			StateManager.Subscribe(m_blossomVar, this);
	}
	
	protected void OnDisable()
	{
		StateManager.Unsubscribe(m_blossomVar, this);
	}
}
