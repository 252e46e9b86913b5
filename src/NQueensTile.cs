/*
 * Board square at (m_x, m_y) that counts how many queens attack it; its renderer shows only while
 * that count is above zero.
 */
using UnityEngine;

public class NQueensTile : MonoBehaviour {
	public int m_x;
	public int m_y;
	protected int m_attackCount;
	public int AttackCount {
		get { return m_attackCount; }
		set {
			m_attackCount = value;
			this.renderer.enabled = m_attackCount > 0;
		}
	}
	public NQueensPuzzle ParentPuzzle { get; set; }

	protected void Start() {
		AttackCount = 0;
	}
}
