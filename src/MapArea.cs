/*
 * Inspector data for one map area: its icon, its name, and the sprite whose visibility reveals it.
 */
using UnityEngine;

public class MapArea : MonoBehaviour {
	public SpriteUV m_areaIcon;
	public string m_areaName;

	public MapSprite m_linkedSprite;
}
