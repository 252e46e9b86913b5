/*
 * Chooses a map piece's sprite when the map is shown, based on state flags. The complete sprite
 * wins over the visible one, and otherwise the piece is blank.
 */
using UnityEngine;

public class MapSprite : MonoBehaviour {
	public string m_visibleVar;
	public string m_completeVar;
	public SpriteUV m_visibleSprite;
	public SpriteUV m_completeSprite;
	
	public bool Visible {
		get { return StateManager.GetBool(m_visibleVar);}
	}
	
	protected void OnEnable() {
		// An empty m_completeVar skips the completion check.
		if(m_completeVar != string.Empty && StateManager.GetBool(m_completeVar)) {
			GetComponent<Sprite>().SetSpriteUV(m_completeSprite);
		} else if(Visible) {
			GetComponent<Sprite>().SetSpriteUV(m_visibleSprite);
		} else {
			GetComponent<Sprite>().SetSpriteUV(null);
		}
	}
}
