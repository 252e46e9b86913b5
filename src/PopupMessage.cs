/*
 * Holds a localization key and an optional image for one popup.
 */
using UnityEngine;


public class PopupMessage : ScriptableObject
{
	public string key;
	public Texture2D image;
}
