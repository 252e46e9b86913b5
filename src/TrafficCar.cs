/*
 * A draggable car in a sliding-car puzzle. Pressing it sets its drag clamp from the grid and hides
 * the node's back hotspot; releasing it re-snaps all cars and restores the hotspot.
 */
using UnityEngine;

public class TrafficCar : MonoBehaviour
{
	public bool m_isHorizontal;
	public int m_gridX, m_gridY, m_length;
	public bool m_isGoal;
	public TrafficGrid ParentPuzzle { get; set; }

	protected void OnInputDown ()
	{
		GetComponent<Draggable> ().m_clampTo = ParentPuzzle.GetDragLimits (this);
		Node.CurrentNode.m_backHotspot.gameObject.active = false;
	}

	protected void OnDragEnded ()
	{
		ParentPuzzle.ArrangePieces ();
		Node.CurrentNode.m_backHotspot.gameObject.active = true;
	}

	protected void Update ()
	{
		if (m_isGoal) {
			if (transform.position.x > 90f) {
				// Cleared first so the goal car completes the puzzle only once after passing the
				// fixed x position.
				m_isGoal = false;
				ParentPuzzle.Completed ();
			}
		}
	}
}
