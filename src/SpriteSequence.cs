using UnityEngine;

/// <summary>
/// An ordered run of frames, such as the frames of an animation.
/// </summary>
public class SpriteSequence : ScriptableObject
{
	public SpriteUV[] sprites;
}
