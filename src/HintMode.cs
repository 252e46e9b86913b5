/*
 * Three modes a hint user can report: skip, can't skip, or hint.
 */
using UnityEngine;

public enum HintMode
{
	SKIP,
	CANTSKIP,
	HINT
}
