using UnityEngine;

public class GameGUIItem : MonoBehaviour {
	/// <summary>
	/// Re-syncs every frame, so direct changes to the renderer, text visibility or layer are
	/// overwritten. Layer 2 is Unity's Ignore Raycast layer; 0 is Default.
	/// </summary>
	protected virtual void Update( )
	{
		// If our renderer doesn't match GameGUIManager, fix it.
		if(renderer != null)
		{
			renderer.enabled = GameGUIManager.Visible;
		}

		// If this item has an OnGUIText component, make sure it's set properly.
		OnGUIText guiText = GetComponent<OnGUIText>();
		if(guiText != null)
		{
			guiText.Visible = GameGUIManager.Visible;
		}

		// Set the layer of this object so that it'll properly react with the world (or not).
		gameObject.layer = GameGUIManager.Interactive ? Layer.DEFAULT : Layer.NON_INTERACTIVE;
	}
}
