/*
 * Sets this map node's icon when the map is shown.
 */
using UnityEngine;

public class MapLocation : MonoBehaviour {
	public SpriteUV m_completeNodeUV;
	public bool m_uncompletable;
	
	protected void OnEnable() {
		// The complete icon appears only when the location, looked up by object name, has no
		// challenge and is not marked uncompletable. Otherwise the sprite is blank.
		if(!m_uncompletable && ChallengeGraph.GetChallengeForLocation(name, false) == null) {
			GetComponent<Sprite>().SetSpriteUV(m_completeNodeUV);
		} else {
			GetComponent<Sprite>().SetSpriteUV(null);
		}
	}
}
