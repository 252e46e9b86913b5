/*
 * A single displayed digit whose Value setter swaps the sprite to m_spriteUVs[value], so the array
 * needs an entry for every value assigned.
 */
using UnityEngine;

public class MicroficheDigit : MonoBehaviour {
	public SpriteUV[] m_spriteUVs;
	protected int m_value;
	public int Value {
		get { return m_value; }
		set {
			m_value = value;
			GetComponent<Sprite>().SetSpriteUV(m_spriteUVs[m_value]);
		}
	}
	public MicroficheDigit m_slaveTo;
	
	/// <summary>
	/// A digit slaved to another copies its value every frame, mirroring it.
	/// </summary>
	void Update() {
		if( m_slaveTo != null )
			Value = m_slaveTo.Value;
	}
}
