/*
 * A marker that rides the water surface, clamped between m_bottom and m_top. It starts a spark
 * animation and sound when it reaches or passes m_sparkHeight, and stops and fades the spark when
 * it moves away.
 */
using UnityEngine;

public class DecantingFloater : MonoBehaviour
{
	public float m_top;
	public float m_bottom;
	public float m_sparkHeight;
	public float m_sparkThreshold;
	public SpriteAnimation m_spark;
	public AudioClip m_sparkSound;

	protected bool m_sparking;

	protected Vector3 m_oldPosition;

	public void SetWaterTop(float top)
	{
		this.m_oldPosition = base.transform.position;
		base.transform.position = new Vector3(base.transform.position.x, Mathf.Clamp(top, this.m_bottom, this.m_top), base.transform.position.z);
	}

	protected void Update()
	{
		// Sparks when within m_sparkThreshold of the height, or when the height was crossed in
		// either direction since the last frame, so a jump past it still triggers. The sound and
		// Play fire only on entering the sparking state.
		if (Mathf.Abs(base.transform.position.y - this.m_sparkHeight) < this.m_sparkThreshold || (this.m_oldPosition.y < this.m_sparkHeight && base.transform.position.y >= this.m_sparkHeight) || (this.m_oldPosition.y >= this.m_sparkHeight && base.transform.position.y < this.m_sparkHeight))
		{
			if (!this.m_sparking)
			{
				AudioManager.PlaySFX(this.m_sparkSound);
				this.m_spark.Play();
			}
			this.m_sparking = true;
		}
		else if (this.m_sparking)
		{
			this.m_sparking = false;
			this.m_spark.Stop();
			this.m_spark.GetComponent<Sprite>().FadeToSpriteUV(null, 0.2f);
		}
		this.m_oldPosition = base.transform.position;
	}
}
