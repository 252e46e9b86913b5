using UnityEngine;

public class Button3D : GameGUIItem {
	// Sent by the main input when this is released.
	private void OnInputUp()
	{
		// With no receiver on this object, SendMessage's default option reports an error.
		if(GameGUIManager.Interactive)
		{
			// Used to perform a custom action, or to manipulate animators and the like.
			SendMessage("OnButtonPressed");			
		}
	}
}
