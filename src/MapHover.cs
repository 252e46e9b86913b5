/*
 * While the map is hovered, reports the area nearest the input point to the book. An area that is
 * not yet visible is reported as unexplored.
 */
using UnityEngine;

public class MapHover : MonoBehaviour {
	public const string m_unexploredName = "Unexplored";
	public SpriteUV m_unexploredIcon;
	
	public MapArea[] m_areas;
	
	protected void Update() {
		if(HybridInput.LastHovered == gameObject) {
			// Sorts the array in place each frame by 2D distance from the last input position,
			// with z ignored. m_areas must hold at least one area.
			System.Array.Sort<MapArea>(m_areas, delegate(MapArea a, MapArea b) {
				Vector2 posA = new Vector2(a.transform.position.x, a.transform.position.y);
				Vector2 posB = new Vector2(b.transform.position.x, b.transform.position.y);
				float distA = Vector2.Distance(posA, HybridInput.LastInputPosition);
				float distB = Vector2.Distance(posB, HybridInput.LastInputPosition);
				return distA.CompareTo(distB);
			});
			MapArea area = m_areas[0];
			if(area.m_linkedSprite.Visible) {
				Book.MapAreaHovered(area.m_areaIcon, area.m_areaName);
			} else {
				Book.MapAreaHovered(m_unexploredIcon, m_unexploredName);
			}
		}
	}
}
