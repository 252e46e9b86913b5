using UnityEngine;

/// <summary>
/// Sprite blend modes.
/// </summary>
public enum SpriteMaterial
{
	Solid,
	Transparent,
	Additive,
	Multiplicative,
}
