/*
 * Runs an eight-by-eight queens puzzle where queens are dragged from pedestals onto tiles that no
 * placed queen attacks. Picking up a queen (OnQueenUp) takes its attacks off the tiles' counters
 * or frees its pedestal. Dropping it (OnQueenDown) raycasts forward to find a tile and places the
 * queen there, adding its attacks, if the tile is unattacked. Otherwise the queen goes back to the
 * nearest free pedestal. Tile attack counts are the shared state, and the puzzle completes once
 * every queen stands on a tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class NQueensPuzzle : Empress1Puzzle {
	public NQueensTile[] m_tiles;
	public NQueensPedestal[] m_pedestals;
	public NQueensQueen[] m_queens;
	
	protected NQueensQueen m_carriedQueen;
	
	public NQueensQueen CarriedQueen {
		get { return m_carriedQueen; }
		// While a queen is carried, every queen moves to the non-interactive layer so no other can
		// be grabbed; clearing it restores them.
		set {
			m_carriedQueen = value;
			if(value == null)
				foreach(NQueensQueen q in m_queens)
					Layer.SetLayerRecursive( q.gameObject, Layer.DEFAULT );
			else
				foreach(NQueensQueen q in m_queens)
					Layer.SetLayerRecursive( q.gameObject, Layer.NON_INTERACTIVE );
		}
	}
	
	public void OnQueenDown() {
		RaycastHit hit;
		if( Physics.Raycast(CarriedQueen.transform.position, Vector3.forward, out hit) ) {
			NQueensTile tile = hit.collider.GetComponent<NQueensTile>();
			// A queen's own tile is in its attack set, so an occupied tile also has a count above
			// zero and cannot take a second queen.
			if(tile.AttackCount == 0) {
				CarriedQueen.transform.position = tile.transform.position;
				CarriedQueen.m_currentTile = tile;
				// Counts instead of flags let attack lines overlap: a tile hit by two queens stays
				// marked until both have left.
				foreach(NQueensTile t in GetQueenAttackSet(tile)) {
					t.AttackCount++;
				}
			}
			else {
				MoveQueenToClosestFreePedestal(CarriedQueen);
			}
		}
		else {
			MoveQueenToClosestFreePedestal(CarriedQueen);
		}
		CarriedQueen = null;
		CheckCompleted();
	}
	
	public void OnQueenUp(NQueensQueen queen) {
		CarriedQueen = queen;
		// Removing exactly the increments made on placement keeps the counts consistent.
		if(queen.m_currentTile != null) {
			foreach(NQueensTile t in GetQueenAttackSet(queen.m_currentTile)) {
				t.AttackCount--;
			}
			queen.m_currentTile = null;
		}
		else if(queen.m_currentPedestal != null) {
			queen.m_currentPedestal.Occupied = false;
			queen.m_currentPedestal = null;
		}
	}
	
	protected void CheckCompleted() {
		if( System.Array.TrueForAll(m_queens, (NQueensQueen q) => q.m_currentTile != null ) ) {
			StartCoroutine(OnCompleted());
		}
	}
	
	protected void MoveQueenToClosestFreePedestal(NQueensQueen q) {
		Vector3 queenPos = q.transform.position;
		NQueensPedestal closest = null;
		foreach(NQueensPedestal p in m_pedestals) {
			if(!p.Occupied) {
				if(closest == null || (p.transform.position-queenPos).sqrMagnitude < (closest.transform.position-queenPos).sqrMagnitude)
					closest = p;
			}
		}
		closest.Occupied = true;
		q.transform.position = closest.transform.position;
		q.m_currentPedestal = closest;
	}
	
	protected List<NQueensTile> GetQueenAttackSet(NQueensTile tile) {
		int tileX = tile.m_x;
		int tileY = tile.m_y;
		List<NQueensTile> attackSet = new List<NQueensTile>();
		// Tiles are indexed row by row as y*8 + x, so m_tiles must hold all 64 in that order.
		attackSet.Add( m_tiles[tileY * 8 + tileX] );
		int x;
		int y;
		// Eight rays walk outward until they leave the board; the tile itself was added first, so
		// each attacked tile is listed once.
		for(x = tileX-1, y = tileY-1; IsOnBoard(x, y); --x, --y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX, y = tileY-1; IsOnBoard(x, y); --y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX+1, y = tileY-1; IsOnBoard(x, y); ++x, --y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX-1, y = tileY; IsOnBoard(x, y); --x) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX+1, y = tileY; IsOnBoard(x, y); ++x) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX-1, y = tileY+1; IsOnBoard(x, y); --x, ++y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX, y = tileY+1; IsOnBoard(x, y); ++y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		for(x = tileX+1, y = tileY+1; IsOnBoard(x, y); ++x, ++y) {
			attackSet.Add( m_tiles[y * 8 + x] );
		}
		return attackSet;
	}
	
	protected bool IsOnBoard(int x, int y) {
		return 0 <= x && x < 8 && 0 <= y && y < 8;
	}
	
	protected void Awake() {
		Active = true;
		foreach(NQueensTile tile in m_tiles)
			tile.ParentPuzzle = this;
		// Queen i starts on pedestal i, so there must be at least as many pedestals as queens.
		for(int i = 0; i < m_queens.Length; ++i) {
			m_queens[i].ParentPuzzle = this;
			m_queens[i].transform.position = m_pedestals[i].transform.position;
			m_queens[i].m_currentPedestal = m_pedestals[i];
			m_pedestals[i].Occupied = true;
		}
	}
}
