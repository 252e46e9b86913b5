using UnityEngine;

/// <summary>
/// One outline of a Sprite's clickable area, in the sprite's local space (pixels from its centre).
/// </summary>
[System.Serializable]
public class SpriteCollisionPolygon
{
	public Vector2[] points;
}
