/*
 * Where an image sits relative to GUI text: to its right or below it.
 */
using UnityEngine;

public enum OnGUITextImagePlacement
{
	RIGHT,
	BELOW,
}
