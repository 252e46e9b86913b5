/*
 * Receives input up, down and drag events with the input position and the hit object, returning a
 * bool for each.
 */
using UnityEngine;

public interface IInputInterloper
{
	bool InputUp (Vector2 inputPosition, GameObject hitObject);
	bool InputDown (Vector2 inputPosition, GameObject hitObject);
	bool InputDrag (Vector2 inputPosition, GameObject hitObject);
}
