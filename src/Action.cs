using UnityEngine;
using System.Collections;

/// <summary>
/// One step of a scripted sequence. An ActionQueue runs the Action components on its object in
/// order; a subclass writes the step in _StartAction.
/// </summary>
public abstract class Action : MonoBehaviour
{
	public abstract string ActionName { get; }

	/// <summary>
	/// A queue holding an action that requires it runs inside the skippable lockout.
	/// </summary>
	public virtual bool RequiresCritical
	{
		get { return false; }
	}

	/// <summary>
	/// The queue leaves the lockout before running this action, for instance before a scene load.
	/// </summary>
	public virtual bool RemovesCritical
	{
		get { return false; }
	}

	/// <summary>
	/// The steps of the action; the queue steps them itself so that a skip can stop them.
	/// </summary>
	public IEnumerator StartAction()
	{
		return _StartAction();
	}

	protected abstract IEnumerator _StartAction();

	/// <summary>
	/// Called instead of the rest of the action when its queue is skipped.
	/// </summary>
	public virtual void Skip()
	{
	}
}
