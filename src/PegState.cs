/*
 * A peg is in one of three states: off, red or blue.
 */
using UnityEngine;

public enum PegState
{
	OFF,
	RED,
	BLUE,
}
