using UnityEngine;

/// <summary>
/// Lockout indicator.
/// 
/// Any object with this component shows its presentation in the 2D world and hides the
/// mouse cursor to simulate that the mouse is locked out.
/// </summary>
public class LockoutIndicator : MonoBehaviour, ILockoutWatcher {
	/// <summary>
	/// Show and Hide check m_showing, so repeated calls change the cursor and renderer only once.
	/// </summary>
	protected bool m_showing = false;

	protected void Show()
	{
		if(m_showing)
			return;

		m_showing = true;

		Screen.showCursor = false;

		renderer.enabled = true;
	}

	protected void Hide()
	{
		if(!m_showing)
			return;

		m_showing = false;

		Screen.showCursor = true;

		renderer.enabled = false;
	}

	public void OnLockoutEnable() { Show(); }
	public void OnLockoutDisable() { Hide(); }
	protected void Awake() { SkippableLockout.RegisterWatcher(this); }
	protected void OnDestroy() { SkippableLockout.DeregisterWatcher(this); }
}
