/*
 * Plays the microfiche scrolling effect. Ramble starts a coroutine and returns its duration so the
 * caller can wait for it. The coroutine picks a random scroll direction on the UVScroller, plays a
 * sound, and fades the material from black to half white and back over m_rambleTime.
 */
using UnityEngine;
using System.Collections;

public class MicroficheScroller : MonoBehaviour {
	public AudioClip m_rambleSound;
	public float m_fadeTime = 0.15f;
	public float m_rambleTime = 2.625f;
	public float Ramble() {
		StartCoroutine( _Ramble() );
		return m_rambleTime;
	}
	
	protected void Start() {
		// The display starts dark until a ramble lights it.
		this.renderer.material.color = Color.black;
	}
	
	protected IEnumerator _Ramble() {
		UVScroller scroller = GetComponent<UVScroller>();
		// Integer Random.Range excludes the maximum, so x is 2 or 3 and y is 3 or 2; the two rates
		// always sum to 5.
		scroller.m_bgScrollRate.x = Random.Range(2,4);
		scroller.m_bgScrollRate.y = 5.0f - scroller.m_bgScrollRate.x;
		
		AudioManager.PlaySFX(m_rambleSound);
		
		float startTime = Time.time;
		float endTime = startTime + m_rambleTime;
		float fadeInEndTime = startTime + m_fadeTime;
		float fadeOutStartTime = endTime - m_fadeTime;
		do {
			yield return 1;
			float u = 1.0f;
			// Brightness ramps up over the first m_fadeTime seconds and down over the last;
			// between them the fade-out InverseLerp clamps to 0, so u stays 1.
			if(Time.time <= fadeInEndTime) {
				u = Mathf.InverseLerp(startTime, fadeInEndTime, Time.time);
			}
			else {
				u = 1.0f - Mathf.InverseLerp(fadeOutStartTime, endTime, Time.time);
			}
			this.renderer.material.color = Color.Lerp(Color.black, Color.white * 0.5f, u);
		} while(Time.time < endTime);
	}
}
