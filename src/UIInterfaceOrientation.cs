/*
 * Four device interface orientations, each pinned to an explicit integer value.
 */
using UnityEngine;

public enum UIInterfaceOrientation
{
	Portrait = 1,
	PortraitUpsideDown = 2,
	LandscapeLeft = 4,
	LandscapeRight = 3,
}
