/*
 * Gem piece carrying the colour that squares compare against their own.
 */
using UnityEngine;

public class SlidePuzzleGem : MonoBehaviour {
	public SlidePuzzleColor m_color;
}
