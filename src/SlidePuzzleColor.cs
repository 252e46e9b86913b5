/*
 * The two colors a slide puzzle square can carry: blue and purple.
 */
using UnityEngine;

public enum SlidePuzzleColor
{
	BLUE,
	PURPLE,
}
