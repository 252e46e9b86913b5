/*
 * The result of trying an item: wrong state, wrong item, or accepted.
 */
using UnityEngine;

public enum ItemUsage
{
	WrongState,
	WrongItem,
	Accepted
}
