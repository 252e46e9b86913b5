/*
 * A callback on state change; SpotPuzzle implements it to recount its variables.
 */
using UnityEngine;

public interface IStateListener
{
	void OnStateChange ();
}
