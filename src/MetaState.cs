using UnityEngine;

/// <summary>
/// A per-object integer state read from bool state variables: m_stateVars holds one variable per
/// state above 0, in order, and the state is the highest one whose variable is set (0 when none
/// is). The object hears OnMetaStateChange once at Start and whenever the state changes.
/// </summary>
public class MetaState : MonoBehaviour, IStateListener
{
	public static class MetaStatus
	{
		public const int MS_INACTIVE = 0;
	}

	public string[] m_stateVars = new string[0];

	/// <summary>
	/// The state last sent to the object; -1 before Start.
	/// </summary>
	protected int m_sentState = -1;

	public int State
	{
		get
		{
			for (int i = m_stateVars.Length - 1; i >= 0; i--)
			{
				if (StateManager.GetBool(m_stateVars[i]))
					return i + 1;
			}
			return MetaStatus.MS_INACTIVE;
		}
	}

	public void OnStateChange()
	{
		int state = State;
		if (state == m_sentState)
			return;

		m_sentState = state;
		SendMessage("OnMetaStateChange", null, SendMessageOptions.DontRequireReceiver);
	}

	protected void OnEnable()
	{
		foreach (string v in m_stateVars)
			StateManager.Subscribe(v, this);
	}

	protected void Start()
	{
		OnStateChange();
	}

	protected void OnDisable()
	{
		foreach (string v in m_stateVars)
			StateManager.Unsubscribe(v, this);
	}
}
