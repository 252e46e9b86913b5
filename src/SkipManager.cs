/*
 * Keeps the set of objects that can currently be skipped. The skip button is shown when the set
 * gains its first object and hidden when it empties. A skip goes to each registered object that
 * has not been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SkipManager
{
	private static HashSet<ISkippable> m_skippable = new HashSet<ISkippable>();

	public static int SkippableCount
	{
		get { return m_skippable.Count; }
	}
	
	public static void AddSkippable(ISkippable obj)
	{
		m_skippable.Add(obj);
		if (m_skippable.Count == 1)
		{
			SkipButton.Show();
		}
	}

	public static void RemoveSkippable(ISkippable obj)
	{
		m_skippable.Remove(obj);
		if (m_skippable.Count == 0)
		{
			SkipButton.Hide();
		}
	}

	public static void TriggerSkip()
	{
		// The loop iterates a copy, so Skip implementations can remove themselves from the set
		// during it.
		var tempSet = new HashSet<ISkippable>(m_skippable);
		foreach (ISkippable o in tempSet)
		{
			// The cast to MonoBehaviour uses Unity's overloaded bool check, which is false for a
			// destroyed component.
			if ((MonoBehaviour)(object)o)
			{
				o.Skip();
			}
			else
			{
				Debug.LogWarning(o + " was destroyed without removing itself from SkipManager");
			}
		}
	}
}
