/*
 * Puzzle base that offers help only when a help voice is set. A help request plays it unless a
 * subtitle is already playing.
 */
using UnityEngine;

public class Empress1Puzzle : Puzzle
{
	public SubtitledAudio m_helpVoice;

	public override bool HelpAvailable
	{
		get
		{
			return this.m_helpVoice != null;
		}
	}

	public override void OnHelpRequest()
	{
		if (this.m_helpVoice != null && !Subtitles.IsPlaying)
		{
			Subtitles.PlaySubtitle(this.m_helpVoice);
		}
	}
}
