/*
 * Runs a five-by-five flip puzzle in which pressing a tile toggles that tile and its orthogonal
 * neighbours, and the puzzle completes once every tile is on. Tiles reach the puzzle through
 * ParentPuzzle, which Start assigns. A tile press calls FlipAdjacent and then CheckCompleted.
 * FlipAdjacent finds neighbours by row-major index, so m_tiles must first be put in grid order by
 * SortTileArray.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class BridgePuzzle : Empress1Puzzle
{
	/// <summary>
	/// Holds 25 tiles at index x + y * 5. For example, tile (2,3) is at index 17.
	/// </summary>
	public BridgePuzzleTile[] m_tiles;
	public AudioClip m_completionSFX;
	public Sprite m_gridSprite;

	/// <summary>
	/// For tile (2,3) this flips indices 18, 16, 22 and 12. At an edge, TileExists skips any
	/// neighbour outside 0..4.
	/// </summary>
	public void FlipAdjacent(BridgePuzzleTile tile)
	{
		int gridX = tile.m_gridX;
		int gridY = tile.m_gridY;
		if (TileExists(gridX + 1, gridY))
		{
			this.m_tiles[gridX + 1 + gridY * 5].Flip();
		}
		if (TileExists(gridX - 1, gridY))
		{
			this.m_tiles[gridX - 1 + gridY * 5].Flip();
        }
		if (TileExists(gridX, gridY + 1))
		{
			this.m_tiles[gridX + (gridY + 1) * 5].Flip();
		}
		if (TileExists(gridX, gridY - 1))
		{
			this.m_tiles[gridX + (gridY - 1) * 5].Flip();
		}
	}

	public bool TileExists(int x, int y)
	{
		return x >= 0 && x < 5 && y >= 0 && y < 5;
	}

	public void CheckCompleted()
	{
		if (this.m_tiles.All((BridgePuzzleTile t) => t.m_on))
		{
			base.StartCoroutine(this.OnCompleted());
		}
	}

	protected void Start()
	{
		for (int i = 0; i < this.m_tiles.Length; i++)
		{
			this.m_tiles[i].ParentPuzzle = this;
		}
	}

	/// <summary>
	/// Holds a skippable lockout from the start until the zoom-up is closed. The 2.5 s wait lets
	/// the 2 s fades finish before the base completion runs.
	/// </summary>
	protected override IEnumerator OnCompleted()
	{
		SkippableLockout.Add();
		AudioManager.PlaySFX(this.m_completionSFX);
		StateManager.Set("war_02_solved", true);
		foreach(BridgePuzzleTile tile in this.m_tiles)
		{
			tile.GetComponent<Sprite>().FadeToSpriteUV(null, 2f);
		}
		this.m_gridSprite.FadeToSpriteUV(null, 2f);
		yield return new WaitForSeconds(2.5f);
		yield return base.StartCoroutine(base.OnCompleted());
		Zoomup.Current.Close();
		SkippableLockout.Subtract();
	}

	[ContextMenu("Sort tile array")]
	protected void SortTileArray()
	{
		// First, sort all by y.
		Array.Sort (this.m_tiles, (x, y) => x.transform.position.y.CompareTo (y.transform.position.y));
		// Then, sort each row of five by x.
		for (int j = 0; j < 5; j++)
		{
			// Sorting by y groups the tiles into rows of five only when they are laid out in five
			// rows. Each slice of five is then sorted by x and copied back in place, and the loops
			// below assign coordinates from that order.
			BridgePuzzleTile[] row = new BridgePuzzleTile[5];
			Array.Copy (this.m_tiles, j * 5, row, 0, 5);
			Array.Sort<BridgePuzzleTile>(row, (x, y) => x.transform.position.x.CompareTo (y.transform.position.x));
			Array.Copy (row, 0, this.m_tiles, j * 5, 5);
		}
		// Next, use the sorted order to determine grid coordinates.
		for (int k = 0; k < 5; k++)
		{
			for (int m = 0; m < 5; m++)
			{
				this.m_tiles [k * 5 + m].m_gridX = m;
				this.m_tiles [k * 5 + m].m_gridY = k;
			}
		}
	}

	/// <summary>
	/// This only sets Active, so the puzzle stays inactive until this call arrives.
	/// </summary>
	protected void OnZoomupFinishedOpening()
	{
		base.Active = true;
	}
}
