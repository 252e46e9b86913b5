using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the frames of m_sequence on this object's Sprite, m_secsPerFrame apart. Play and
/// PlayBackwards return a coroutine that ends after the last frame has had its time, unless
/// m_loop is set. A new Play, PlayBackwards or Stop ends the one running, leaving its frame shown.
/// </summary>
[RequireComponent(typeof(Sprite))]
public class SpriteAnimation : MonoBehaviour
{
	public SpriteSequence m_sequence;
	public float m_secsPerFrame = 0.1f;
	public bool m_loop = false;
	// For effects that run whenever their object is active (PandoraOrb's electric effect).
	public bool m_playOnEnable = false;
	
	protected int m_playCount = 0;
	
	public Coroutine Play()
	{
		return StartCoroutine(_Play(false, ++m_playCount));
	}
	
	public Coroutine PlayBackwards()
	{
		return StartCoroutine(_Play(true, ++m_playCount));
	}
	
	public void Stop()
	{
		++m_playCount;
	}
	
	protected void OnEnable()
	{
		if (m_playOnEnable)
		{
			Play();
		}
	}
	
	protected IEnumerator _Play(bool backwards, int play)
	{
		Sprite sprite = GetComponent<Sprite>();
		SpriteUV[] frames = m_sequence.sprites;
		do
		{
			for (int i = 0; i < frames.Length; ++i)
			{
				sprite.SetSpriteUV(frames[backwards ? frames.Length - 1 - i : i]);
				yield return new WaitForSeconds(m_secsPerFrame);
				if (play != m_playCount)
				{
					yield break;
				}
			}
		} while (m_loop);
	}
}
