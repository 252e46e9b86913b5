using UnityEngine;

/// <summary>
/// One frame of an Atlas: where it lies on the atlas texture (in UV units, 0..1) and its size in
/// pixels, which is also its size in local units on a Sprite's quad.
/// </summary>
public class SpriteUV : ScriptableObject
{
	public Atlas atlas;
	public Rect uvRect;
	public Vector2 size;
}
