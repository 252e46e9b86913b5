using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the Action components on its object in order, each to its end before the next starts.
/// A running queue is what the skip button skips. A critical queue holds the skippable lockout
/// until it ends, or until an action that removes the critical section is reached.
/// </summary>
public class ActionQueue : MonoBehaviour, ISkippable
{
	protected bool m_critical;
	protected bool m_running;
	protected bool m_locked;
	protected int m_index;

	/// <summary>
	/// Counts runs; a run's coroutine stops once this no longer matches its own number.
	/// </summary>
	protected int m_run;

	/// <summary>
	/// True once MakeCritical has been called, or when any of the actions requires it.
	/// </summary>
	public bool RequiresCritical
	{
		get
		{
			if (m_critical)
				return true;
			foreach (Action action in gameObject.GetComponents<Action>())
			{
				if (action.RequiresCritical)
					return true;
			}
			return false;
		}
	}

	public void MakeCritical()
	{
		m_critical = true;
	}

	/// <summary>
	/// Starting a queue that is still running begins it again from its first action.
	/// </summary>
	public void StartActionQueue()
	{
		m_run++;
		m_running = true;
		SkipManager.AddSkippable(this);
		if (RequiresCritical && !m_locked)
		{
			m_locked = true;
			SkippableLockout.Add();
		}
		StartCoroutine(Run(m_run));
	}

	/// <summary>
	/// Skips the running action and every one after it, calling Skip on each, and ends the run.
	/// </summary>
	public void Skip()
	{
		if (!m_running)
			return;

		Action[] actions = gameObject.GetComponents<Action>();
		for (int i = m_index; i < actions.Length; i++)
			actions[i].Skip();
		Finish();
	}

	protected IEnumerator Run(int run)
	{
		Action[] actions = gameObject.GetComponents<Action>();
		for (m_index = 0; m_index < actions.Length; m_index++)
		{
			if (actions[m_index].RemovesCritical)
				Unlock();

			IEnumerator step = actions[m_index].StartAction();
			while (step.MoveNext())
			{
				yield return step.Current;
				if (run != m_run)
					yield break;
			}
		}
		Finish();
	}

	protected void Finish()
	{
		m_run++;
		m_running = false;
		Unlock();
		SkipManager.RemoveSkippable(this);
	}

	protected void Unlock()
	{
		if (m_locked)
		{
			m_locked = false;
			SkippableLockout.Subtract();
		}
	}

	/// <summary>
	/// A disabled or destroyed object's coroutines stop, so its run ends here.
	/// </summary>
	protected void OnDisable()
	{
		if (m_running)
			Finish();
	}
}
