/*
 * A ScriptableObject asset that pairs one texture with a list of materials.
 */
using UnityEngine;

public class Atlas : ScriptableObject
{
	public Texture2D texture;
	public Material[] materials;
}
