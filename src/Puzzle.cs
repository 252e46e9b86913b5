/*
 * A base class for a puzzle that counts active time upward and offers a skip once that time
 * reaches a threshold. Setting Active to true registers the puzzle in three static slots: its own,
 * the hint status and the help display. Setting it to false clears only the slots that still point
 * at it. A skip runs the completion coroutine, which plays a fanfare under a skip lockout,
 * deactivates the puzzle and then starts an optional action queue.
 */
using UnityEngine;
 
public abstract class Puzzle : MonoBehaviour, IHintUser
{
	public static Puzzle m_activePuzzle;
	public PopupMessage m_helpPopup;
	public ActionQueue m_actionQueueOnCompleted;
	/// <summary>
	/// The default threshold is 90 seconds (1.5 × 60) of active time.
	/// </summary>
	public float m_skipTime = 1.5f * 60;
	
	protected float m_timePassed;
	
	public virtual bool Active
	{
		get { return m_activePuzzle == this; }
		
		set
		{
			if (value)
			{
				m_activePuzzle = this;
				HintStatus.RegisteredHintUser = this;
				PuzzleHelp.RegisteredPuzzle = this;
			}
			else
			{
				// Each slot is cleared only if it still holds this puzzle, so deactivating a
				// puzzle that another has replaced leaves the newer registration intact.
				if (m_activePuzzle == this)
					m_activePuzzle = null;
				if (PuzzleHelp.RegisteredPuzzle == this)
					PuzzleHelp.RegisteredPuzzle = null;
				if (HintStatus.RegisteredHintUser == this)
					HintStatus.RegisteredHintUser = null;
			}
		}
	}
	
	public virtual bool HelpAvailable
	{
		get { return m_helpPopup != null; }
	}
	
	public virtual void Skip()
	{
		// anything that needs skipping: override Skip and then call base.Skip()
		Debug.Log("skip!");
		StartCoroutine(OnCompleted());
	}
	
	public virtual HintMode GetHintMode()
	{
		if (m_timePassed >= m_skipTime)
			return HintMode.SKIP;
		return HintMode.CANTSKIP;
	}
	
	public float GetHintFillFactor()
	{
		// A zero threshold would divide by zero, so the fill is reported as full instead.
		if (m_skipTime != 0)
			return Mathf.Clamp01(m_timePassed / m_skipTime);
		return 1f;
	}
	
	public virtual HintUsageMode OnHintRequest()
	{
		if (m_timePassed >= m_skipTime)
		{
			Skip();
			return HintUsageMode.CONSUME;
		}
		return HintUsageMode.FREE;
	}
	
	public virtual void Cheat()
	{
		m_timePassed = m_skipTime;
	}
	
	public virtual void OnHelpRequest()
	{
		if (m_helpPopup != null)
		{
			PopupMessageDisplay.ShowMessage(m_helpPopup);
		}
	}
	
	protected virtual System.Collections.IEnumerator OnCompleted()
	{
		SkippableLockout.Add();
		
		yield return CompletionFanfare.Go();
		
		// turn active puzzle off
		Active = false;

		SkippableLockout.Subtract();
		
		if (m_actionQueueOnCompleted)
		{
			if (m_actionQueueOnCompleted.RequiresCritical) m_actionQueueOnCompleted.MakeCritical();
			m_actionQueueOnCompleted.StartActionQueue();
		}
	}
	
	protected virtual void Update()
	{
		if(Active)
			// timer counts up on an active puzzle
			m_timePassed += Time.deltaTime;
	}
	
	protected virtual void OnDisable()
	{
		Active = false;
	}
	
	protected virtual void OnZoomupFinishedClosing()
	{
		Active = false;
	}
}
