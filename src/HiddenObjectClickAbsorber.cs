using UnityEngine;

/// <summary>
/// Sits behind a scene's findable objects and takes the clicks that hit none of them, so they do
/// not reach anything underneath.
/// </summary>
[AddComponentMenu("Hidden Object Scenes/HiddenObjectClickAbsorber")]
public class HiddenObjectClickAbsorber : MonoBehaviour
{
	public void OnInputDown(Vector2 position)
	{
	}
}
