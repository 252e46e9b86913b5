/*
 * A board square holding a fixed color and the gem currently on it, which SlidePuzzleKnob
 * reassigns after each turn.
 */
using UnityEngine;

public class SlidePuzzleSquare : MonoBehaviour
{
	public SlidePuzzleColor m_color;
	public SlidePuzzleGem m_gem;
}
