/*
 * A callback pair for a lockout being enabled and being disabled.
 */
using UnityEngine;

public interface ILockoutWatcher
{
	void OnLockoutEnable ();
	void OnLockoutDisable ();
}
