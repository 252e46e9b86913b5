/*
 * Completes once every constellation is locked. Start wires each piece to this puzzle and relocks
 * the pieces saved as locked.
 */
using System.Linq;
using UnityEngine;

public class ConstellationPuzzle : Puzzle
{
	public Constellation[] m_constellations;
	public AudioClip m_sfx;

	public void CheckCompleted()
	{
		if (this.m_constellations.All((Constellation c) => c.Locked))
		{
			base.StartCoroutine(this.OnCompleted());
		}
	}

	protected void Start()
	{
		base.Active = true;
		foreach (Constellation constellation in this.m_constellations)
		{
			constellation.ParentPuzzle = this;
			// The flag name matches the one LockIn_Visuals saves. If every piece was saved as
			// locked, the last relock reaches CheckCompleted and starts OnCompleted.
			if (StateManager.GetBool("science_05_locked_" + constellation.gameObject.name))
			{
				constellation.LockIn_Logic();
			}
		}
	}
}
