/*
 * A spinning symbol wheel drawn by a UVScroller, with m_symbolCount symbols spaced 1/m_symbolCount
 * apart in texture offset. Move and Randomize both run Animate. Animate drives the scroll rate
 * through a speed ramp that covers the given distance, then sets the exact end offset and snaps
 * m_symbol to the symbol shown there.
 */
using UnityEngine;
using System.Collections;

public class SafeSelect : MonoBehaviour {
	public int m_symbol;
	public int m_symbolCount = 8;
	public int m_goalSymbol;
	public float m_randomizeTime = 1.6f;
	public float m_incrementTime = 0.2f;
	
	protected UVScroller m_scroller;
	protected float m_symbolDistance;
	
	public void Move(int amount) {
		StartCoroutine(Animate(amount*m_symbolDistance, m_incrementTime));
	}
	
	public void Randomize() {
		// Integer Random.Range excludes the top, so with 8 symbols the wheel turns 16 to 23 steps,
		// two to nearly three full turns.
		StartCoroutine(Animate(Random.Range(m_symbolCount*2, m_symbolCount*3)*m_symbolDistance, m_randomizeTime));
	}
	
	protected void Start() {
		m_scroller = GetComponent<UVScroller>();
		m_symbolDistance = 1.0f/m_symbolCount;
	}
	
	protected void SnapToNearestSymbol() {
		// Offsets can pass one or go negative, and the modulo plus the fix-up bring the index into
		// 0..count-1: offset -0.125 with 8 symbols gives -1, then 7.
		int symbolOffset = Mathf.RoundToInt(m_scroller.BgOffset.y * m_symbolCount) % m_symbolCount;
		if(symbolOffset < 0)
			symbolOffset += m_symbolCount;
		m_symbol = symbolOffset;
		m_scroller.BgOffset = new Vector2(0.0f, m_symbol * m_symbolDistance);
	}
	
	protected float VLerp(float distance, float totalTime, float currentTime) {
		// Speed rises linearly to a peak of 2d/T at half time and falls back to zero; that
		// triangle has area d, so the wheel travels distance d.
		float v = 2.0f * distance/(totalTime);
		if(currentTime < totalTime/2.0f)
			return v * Mathf.InverseLerp( 0.0f, totalTime/2.0f, currentTime );
		return v * (1.0f - Mathf.InverseLerp( totalTime/2.0f, totalTime, currentTime ));
	}

	protected IEnumerator Animate(float distance, float time) {
		SkippableLockout.Add();
		float startTime = Time.time;
		float endTime = startTime + time;
		float bgStart = m_scroller.BgOffset.y;
		do {
			yield return 1;
 			m_scroller.m_bgScrollRate.y = VLerp( distance, time, Time.time-startTime );
		} while(Time.time < endTime);
		m_scroller.m_bgScrollRate = new Vector2(0.0f, 0.0f);
		// Setting the target offset directly removes drift left by frame-by-frame scrolling.
		m_scroller.BgOffset = new Vector2(0.0f, bgStart + distance);
		SnapToNearestSymbol();
		SkippableLockout.Subtract();
	}
}
