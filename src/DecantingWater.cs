/*
 * A container holding an integer water level from 0 to m_capacity. Setting WaterLevel plays a
 * small or large fill or empty sound and animates the display. TransferTo pours only as much as
 * the other container has room for. When the latest animation ends with a goal container at
 * m_goalLevel, it completes the DecantingPuzzle.
 */
using System.Collections;
using UnityEngine;

public class DecantingWater : MonoBehaviour
{
	/// <summary>
	/// The water sprite's height at scale 1, used to turn a height into a y scale.
	/// </summary>
	public const float m_waterSpriteHeight = 9f;

	public const float m_animationSpeed = 3.35f;

	public int m_capacity;

	public bool m_isGoal;

	public int m_goalLevel;

	public DecantingFloater m_floater;

	public float m_bottom;

	public float m_top;

	public AudioClip m_emptySmallSFX;

	public AudioClip m_fillSmallSFX;

	public AudioClip m_emptyLargeSFX;

	public AudioClip m_fillLargeSFX;

	public DecantingPuzzle m_puzzle;

	protected int m_waterLevel;

	protected int m_animation;

	public int WaterLevel
	{
		get
		{
			return this.m_waterLevel;
		}
		set
		{
			int oldLevel = this.m_waterLevel;
			this.m_waterLevel = value;
			// A change of more than 5 units picks the large sound. A change of zero plays no sound
			// but still starts an animation.
			if (value - oldLevel > 0)
			{
				if (value - oldLevel > 5)
				{
					AudioManager.PlaySFX(this.m_fillLargeSFX);
				}
				else
				{
					AudioManager.PlaySFX(this.m_fillSmallSFX);
				}
			}
			else if (value - oldLevel < 0)
			{
				if (value - oldLevel < -5)
				{
					AudioManager.PlaySFX(this.m_emptyLargeSFX);
				}
				else
				{
					AudioManager.PlaySFX(this.m_emptySmallSFX);
				}
			}
			base.StartCoroutine(this.AnimateWater(oldLevel, this.m_waterLevel));
		}
	}

	public void Fill()
	{
    	this.WaterLevel = this.m_capacity;
	}

    public void Empty()
	{
		this.WaterLevel = 0;
	}

	/// <summary>
	/// Example: pouring 4 into a container of capacity 5 that holds 3. Add accepts 2 and fills it
	/// to 5, and this container drops by 2.
	/// </summary>
	public void TransferTo(DecantingWater other)
	{
		int moved = other.Add(this.WaterLevel);
		this.WaterLevel -= moved;
	}

	public int Add(int units)
	{
		if (this.WaterLevel + units > this.m_capacity)
		{
			int result = this.m_capacity - this.WaterLevel;
			this.WaterLevel = this.m_capacity;
			return result;
		}
		this.WaterLevel += units;
		return units;
	}

	protected void Start()
	{
		this.SetWaterDisplay(0f);
	}

	protected IEnumerator AnimateWater(int startValue, int endValue)
	{
		SkippableLockout.Add();
		// A newer animation takes over: this one stops and leaves the last level and the goal
		// check to it.
		int animation = ++this.m_animation;
		float startTime = Time.time;
		// The level moves at 3.35 units per second, so going from 0 to 5 takes about 1.49 s.
		float endTime = startTime + Mathf.Abs(startValue - endValue) / m_animationSpeed;
		while (Time.time < endTime && animation == this.m_animation)
		{
			this.SetWaterDisplay(Mathf.Lerp((float)startValue / (float)this.m_capacity, (float)endValue / (float)this.m_capacity, (Time.time - startTime) / (endTime - startTime)));
			yield return 1;
		}
		if (animation == this.m_animation)
		{
			this.SetWaterDisplay((float)endValue / (float)this.m_capacity);
		}
		// Released even when a newer animation has taken over, so each Add is matched by one
		// Subtract.
		SkippableLockout.Subtract();
		if (animation == this.m_animation && this.m_isGoal && this.WaterLevel == this.m_goalLevel)
		{
			this.m_puzzle.Complete();
		}
		yield break;
	}

	/// <summary>
	/// Level is a fraction from 0 to 1. With m_bottom 0 and m_top 90, a level of 0.5 gives height
	/// 45, centre 22.5 and y scale 5, so the sprite grows upward from m_bottom.
	/// </summary>
	protected void SetWaterDisplay(float level)
	{
		float height = level * (this.m_top - this.m_bottom);
		float centreY = height / 2f + this.m_bottom;
		float scaleY = height / m_waterSpriteHeight;
		base.transform.position = new Vector3(base.transform.position.x, centreY, base.transform.position.z);
		base.transform.localScale = new Vector3(base.transform.localScale.x, scaleY, base.transform.localScale.z);
		if (this.m_floater)
		{
			this.m_floater.SetWaterTop(this.m_bottom + height);
		}
	}
}
