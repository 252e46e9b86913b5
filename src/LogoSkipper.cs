/*
 * Skips the action queue on the first input release only; later releases do nothing.
 */
using UnityEngine;

public class LogoSkipper : MonoBehaviour
{
	public ActionQueue m_actionQueue;

	protected bool m_fired;

	protected void OnInputUp()
	{
		if (!this.m_fired)
		{
			this.m_actionQueue.Skip();
		}
		this.m_fired = true;
	}
}
