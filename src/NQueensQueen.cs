/*
 * Draggable queen that reports pickup and drop to its puzzle and fakes depth: Update scales it
 * from 0.6 at y = -190 down to 0.42 at y = 200 and moves z from -80 to -60 over the same range.
 */
using UnityEngine;

public class NQueensQueen : MonoBehaviour {
	public NQueensTile m_currentTile;
	public NQueensPedestal m_currentPedestal;
	public const float m_maxScale = 		0.6f;
	public const float m_minScale = 		0.42f;
	public const float m_maxScaleAtY = 	-190;
	public const float m_minScaleAtY = 	200;
	public const float m_minZ = -80;
	public const float m_maxZ = -60;
	public NQueensPuzzle ParentPuzzle { get; set; }
	
	protected void OnInputDown(Vector2 pos) {
		ParentPuzzle.OnQueenUp(this);
	}
	
	protected void OnDragEnded() {
		ParentPuzzle.OnQueenDown();
	}
	
	protected void Update() {
		float lerp = (this.transform.position.y-m_maxScaleAtY)/(m_minScaleAtY-m_maxScaleAtY);
		// Clamping keeps the end scale beyond the range; at y = 5 the lerp is 0.5, giving scale
		// 0.51 and z -70.
		lerp = Mathf.Clamp01(lerp);
		float scale = Mathf.Lerp(m_maxScale, m_minScale, lerp);
		this.transform.localScale = new Vector3(scale, scale, 1.0f);
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, Mathf.Lerp(m_minZ, m_maxZ, lerp));
	}
}
