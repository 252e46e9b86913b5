/*
 * Whether an int operation adds to the value or replaces it.
 */
using UnityEngine;

public enum SetIntMode
{
	Increment,
	Set,
}
