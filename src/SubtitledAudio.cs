/*
 * Holds subtitle data: each SubtitleLine has a speaker, text, and start and end times, and a
 * SubtitledAudio asset pairs a line array with an optional voice clip. The asset can compare its
 * lines field by field with another array and report its total duration.
 */
using UnityEngine;

[System.Serializable]
public class SubtitleLine
{
	public string speaker;
	public float startTime, endTime;
	public string text;
}

public class SubtitledAudio : ScriptableObject
{
	public string tag;
	public AudioClip audioClip;
	public SubtitleLine [] lines;

	/// <summary>
	/// Tests whether this subtitled audio has the identical line list to the other.
	/// </summary>
	public bool HasIdenticalLineList (SubtitleLine [] o)
	{
		// A null array on either side counts as different, even when both are null.
		if (lines == null || o == null) {
			return false;
		}
		
		if (lines.Length != o.Length) {
			return false;
		}
		
		for (int i = 0; i < lines.Length; i++) {
			if (lines [i].speaker != o [i].speaker
				|| lines [i].startTime != o [i].startTime
				|| lines [i].endTime != o [i].endTime
				|| lines [i].text != o [i].text) {
				return false;
			}
		}
		
		return true;
	}
	
	public float Duration ()
	{
		// Duration is the later of the clip length and the last line's end time; reading the last
		// line requires at least one line.
		if (audioClip != null) {
			return Mathf.Max (audioClip.length, lines [lines.Length - 1].endTime);
		}
		
		return lines [lines.Length - 1].endTime;
	}
}
