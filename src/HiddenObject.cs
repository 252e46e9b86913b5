using UnityEngine;

/// <summary>
/// A findable object of a hidden-object scene. HiddenObjectScene chooses it (ChosenIndex) and
/// lists it under its PrettyName; a click on it hands it to the scene.
/// </summary>
[AddComponentMenu("Hidden Object Scenes/HiddenObject")]
public class HiddenObject : MonoBehaviour
{
	/// <summary>
	/// Localisation key of the name shown on the find list; objects sharing it share a label.
	/// </summary>
	public string m_prettyName;
	
	/// <summary>
	/// Slot in the scene's chosen list, or -1 when not chosen or already found.
	/// </summary>
	public int ChosenIndex { get; set; }
	
	public string PrettyName
	{
		get { return m_prettyName; }
	}
	
	protected void OnInputDown(Vector2 position)
	{
		if (ChosenIndex >= 0)
			HiddenObjectScene.GetObject(this);
	}
}
