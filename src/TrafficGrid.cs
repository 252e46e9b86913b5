/*
 * The grid model for a sliding-car puzzle. Cars store integer cell coordinates and a length along
 * their axis. GetDragLimits scans outward from a car through free on-grid cells to build a
 * world-space rectangle that clamps the drag, and ArrangePieces snaps each car to the cell
 * containing it and writes those coordinates back after a drag.
 */
using UnityEngine;

public class TrafficGrid : Empress1Puzzle
{
	public int m_cellsX, m_cellsY;
	public float m_cellSize;
	public Transform m_oppositeCorner;
	public TrafficCar [] m_cars;

	protected void Start ()
	{
		Active = true;
		foreach (TrafficCar car in m_cars) {
			car.ParentPuzzle = this;
		}
	}
	
	public void Completed ()
	{
		StartCoroutine (OnCompleted ());
	}
	
	public Rect GetDragLimits (TrafficCar dragCar)
	{
		// The rectangle spans positions of the car's anchor (lowest) cell, not of the whole car.
		int minX = dragCar.m_gridX;
		int maxX = dragCar.m_gridX;
		int minY = dragCar.m_gridY;
		int maxY = dragCar.m_gridY;
		
		if (dragCar.m_isHorizontal) {
			while (IsOnGrid (minX - 1, minY) && !IsSquareOccupied (minX - 1, minY, dragCar)) {
				minX--;
			}
			// The cell past the car's far end is tested: a length-2 car at x=1 checks x=3, then 4,
			// moving maxX to 2, then 3.
			while (IsOnGrid (maxX + dragCar.m_length, minY) && !IsSquareOccupied (maxX + dragCar.m_length, minY, dragCar)) {
				maxX++;
			}
		} else {
			while (IsOnGrid (maxX, minY - 1) && !IsSquareOccupied (minX, minY - 1, dragCar)) {
				minY--;
			}
			while (IsOnGrid (maxX, maxY + dragCar.m_length) && !IsSquareOccupied (minX, maxY + dragCar.m_length, dragCar)) {
				maxY++;
			}
		}
		
		Vector3 min = GridToWorld (minX, minY);
		Vector3 max = GridToWorld (maxX, maxY);
		return new Rect (min.x, min.y, max.x - min.x, max.y - min.y);
	}

	public bool IsSquareOccupied (int x, int y, TrafficCar exclude)
	{
		foreach (TrafficCar car in m_cars) {
			if (car == exclude) {
				continue;
			}
			if (car.m_isHorizontal) {
				// A car covers the cells from its anchor up to anchor + length - 1 along its axis.
				if (y == car.m_gridY && car.m_gridX <= x && car.m_gridX + car.m_length > x) {
					return true;
				}
			} else {
				if (x == car.m_gridX && car.m_gridY <= y && car.m_gridY + car.m_length > y) {
					return true;
				}
			}
		}
		return false;
	}

	public bool IsOnGrid (int x, int y)
	{
		return x >= 0 && x < m_cellsX && y >= 0 && y < m_cellsY;
	}

	public Vector3 GridToWorld (int x, int y)
	{
		// Gives cell centres: with cell size 50, cell (2,1) maps to local (125, 75) before the
		// transform is applied.
		return transform.TransformPoint (new Vector3 ((x + 0.5f) * m_cellSize, (y + 0.5f) * m_cellSize, 0.0f));
	}

	[ContextMenu("Arrange Pieces")]
	public void ArrangePieces ()
	{
		// Cell size is the opposite corner's local x divided by the column count, with the grid
		// origin at this transform.
		m_cellSize = m_oppositeCorner.transform.localPosition.x / m_cellsX;
		foreach (TrafficCar car in m_cars) {
			Vector3 local = car.transform.localPosition;
			// Floor picks the cell containing the car's local position; at local x 130 with size
			// 50, the car falls in cell 2.
			int gridX = Mathf.FloorToInt (local.x / m_cellSize);
			int gridY = Mathf.FloorToInt (local.y / m_cellSize);
			car.m_gridX = gridX;
			car.m_gridY = gridY;
			car.transform.localPosition = new Vector3 ((gridX + 0.5f) * m_cellSize, (gridY + 0.5f) * m_cellSize, local.z);
		}
	}
}
