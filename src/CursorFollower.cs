using UnityEngine;

/// <summary>
/// The icon of the item being dragged out of the inventory; it sits under the input position.
/// </summary>
[RequireComponent(typeof(Sprite))]
public class CursorFollower : MonoBehaviour
{
	public void SetSpriteUV(SpriteUV spriteUV)
	{
		GetComponent<Sprite>().SetSpriteUV(spriteUV);
	}
	
	/// <summary>
	/// Moves to the last input position in x and y; z is kept so the icon stays in its layer.
	/// </summary>
	public void UpdatePosition()
	{
		Vector2 input = HybridInput.LastInputPosition;
		transform.position = new Vector3(input.x, input.y, transform.position.z);
	}
	
	protected void Update()
	{
		UpdatePosition();
	}
}
