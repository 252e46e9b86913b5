using UnityEngine;

/// <summary>
/// Screens of the system GUI.
/// </summary>
public enum SystemGUIMode
{
	OFF,
	MAIN,
	PROFILES,
	CONFIRMDELETE,
	MAKENEW,
	SETTINGS,
	INGAME,
	MORE,
	PROFILENEEDSFULLGAME,
}
