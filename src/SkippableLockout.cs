/*
 * Counts nested lockout requests on one scene instance. The first Add moves the object to the
 * default layer and tells each watcher the lockout is on, and the Subtract that brings the count
 * to zero moves it back to the non-interactive layer, records the time and tells the watchers it
 * is off. Watchers sit in a static set, so registering one twice has no effect.
 */
using System.Collections.Generic;
using UnityEngine;



/*
	A skippable lockout puts still-rendering objects on a separate
	physics layer so that they don't interact with the user.
*/
public class SkippableLockout : MonoBehaviour
{
	private static SkippableLockout m_instance;

	private int m_count;


	private static HashSet<ILockoutWatcher> m_watchers = new HashSet<ILockoutWatcher>();
	public static float LastLockoutEndTime { get; private set; }


	public static void Add()
	{
		m_instance.m_count++;
		Layer.SetLayerRecursive(m_instance.gameObject, Layer.DEFAULT);

		// Only the step from zero to one notifies watchers; for example, two Add calls trigger
		// OnLockoutEnable once.
		if (m_instance.m_count == 1)
		{
			foreach (ILockoutWatcher w in m_watchers)
				w.OnLockoutEnable();
		}
	}


	public static void Subtract()
	{
		if (!m_instance)
			return;
            
		m_instance.m_count--;

		if (m_instance.m_count == 0)
		{
			Layer.SetLayerRecursive(m_instance.gameObject, Layer.NON_INTERACTIVE);

			LastLockoutEndTime = Time.time;

			foreach (ILockoutWatcher w in m_watchers)
				w.OnLockoutDisable();
		}

		if (m_instance.m_count < 0)
			Debug.LogWarning("Skippable Lockout count dropped below 0");
	}


	public static bool Active()
	{
		return m_instance.m_count > 0;
	}
		

	public static void RegisterWatcher(ILockoutWatcher watcher)
	{
		m_watchers.Add(watcher);
	}


	public static void DeregisterWatcher(ILockoutWatcher watcher)
	{
		m_watchers.Remove(watcher);
	}

	
	private void Awake()
	{
		if (m_instance != null)
			Debug.LogWarning("Multiple Skippable Lockouts trying to set up");
		else
			m_instance = this;
	}
}
