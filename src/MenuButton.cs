/*
 * Opens the in-game menu when a button press message arrives.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour {
	public void OnButtonPressed()
	{
		SystemGUI.StartInGameMenu();
	}
}
