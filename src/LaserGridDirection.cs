/*
 * The four compass directions used by a laser grid.
 */
using UnityEngine;

public enum LaserGridDirection
{
	North,
	South,
	East,
	West,
}
