using UnityEngine;

/// <summary>
/// A node's first responder: it holds action queues, each with the state it waits for, and on
/// arrival the node prompts it to start the first queue whose state holds.
/// </summary>
public class OnStateLauncher : MonoBehaviour
{
	[System.Serializable]
	public class Launch
	{
		public ActionQueue m_actionQueue;
		public string[] m_trueVars = new string[0];		// bools that must all be set
		public string[] m_falseVars = new string[0];	// bools that must all be clear
	}

	public Launch[] m_launches = new Launch[0];

	/// <summary>
	/// The first queue whose state holds, or null when none does.
	/// </summary>
	public ActionQueue ReadyActionQueue
	{
		get
		{
			foreach (Launch launch in m_launches)
			{
				if (System.Array.TrueForAll(launch.m_trueVars, v => StateManager.GetBool(v))
					&& !System.Array.Exists(launch.m_falseVars, v => StateManager.GetBool(v)))
					return launch.m_actionQueue;
			}
			return null;
		}
	}

	public void Prompt(bool requiresCritical)
	{
		ActionQueue queue = ReadyActionQueue;
		if (requiresCritical)
			queue.MakeCritical();
		queue.StartActionQueue();
	}
}
