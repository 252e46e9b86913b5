/*
 * Profile data saved to and loaded from a string array under a file name.
 */
using UnityEngine;

public interface IProfileData
{
	string FileName { get; }
	string [] SaveToStrings ();
	void LoadFromStrings (string [] strings);
}
