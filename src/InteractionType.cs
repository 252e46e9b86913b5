/*
 * Six interaction kinds: four move directions, plus inspect and pick up.
 */
using UnityEngine;

public enum InteractionType
{
	MoveUp,
	MoveDown,
	MoveLeft,
	MoveRight,
	Inspect,
	PickUp,
}
