/*
 * A single puzzle tile that toggles its on state and shows it as alpha 0.4 when on and 0.15 when
 * off.
 */
using UnityEngine;

public class BridgePuzzleTile : MonoBehaviour
{
	public int m_gridX;

	public int m_gridY;

	public bool m_on;

	public BridgePuzzle ParentPuzzle
	{
		get;
		set;
	}

	public void Flip()
	{
		this.m_on = !this.m_on;
		this.CheckAlpha();
	}

	protected void Start()
	{
		this.CheckAlpha();
	}

	/// <summary>
	/// The tile flips itself before its neighbours, so CheckCompleted sees the whole move.
	/// ParentPuzzle must already be set by the puzzle's Start.
	/// </summary>
	protected void OnInputUp(Vector2 pos)
	{
		this.Flip();
		this.ParentPuzzle.FlipAdjacent(this);
		this.ParentPuzzle.CheckCompleted();
	}

	protected void CheckAlpha()
	{
		Color color = base.renderer .material.color;
		if (this.m_on)
		{
			color.a = 0.4f;
		}
		else
		{
			color.a = 0.15f;
		}
		base.renderer.material.color = color;
	}
}
