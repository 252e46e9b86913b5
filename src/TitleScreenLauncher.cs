/*
 * Opens the title menu and hides the game GUI on start.
 */
using UnityEngine;

public class TitleScreenLauncher : MonoBehaviour {
	
	void Start()
	{
		SystemGUI.StartMainMenu();
		GameGUIManager.Visible = false;
	}
}
