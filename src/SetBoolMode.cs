/*
 * Whether a bool-setting operation writes true or writes false.
 */
using UnityEngine;

public enum SetBoolMode
{
	SetTrue,
	SetFalse,
}
