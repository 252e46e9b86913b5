/*
 * Holds the action queues for orb events behind static methods. Each method reaches the instance
 * registered in Awake.
 */
using UnityEngine;

public class PandoraOrbActions : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake; every static call needs an instance to have woken first.
	/// </summary>
	protected static PandoraOrbActions m_instance;

	public ActionQueue[] m_activationActions;

	public ActionQueue[] m_deactivationActions;

	public ActionQueue m_penultimateActivationRing;

	public ActionQueue m_penultimateActivationNoRing;

	public ActionQueue m_ultimateActivation;

	public ActionQueue m_postUltimateDeactivation;

	/// <summary>
	/// i is the activation count minus one, so m_activationActions needs eight entries to cover
	/// counts 1 to 8.
	/// </summary>
	public static void PlayActivation(int i)
	{
		PandoraOrbActions.m_instance.m_activationActions[i].StartActionQueue();
	}

	/// <summary>
	/// Only index 9, the tenth deactivation, is marked critical before it starts, so the array
	/// needs at least ten entries.
	/// </summary>
	public static void PlayDeactivation(int i)
	{
		if(i == 9)
		{
			PandoraOrbActions.m_instance.m_deactivationActions[i].MakeCritical();
		}
		PandoraOrbActions.m_instance.m_deactivationActions[i].StartActionQueue();
	}

	public static void PlayRing()
	{
		PandoraOrbActions.m_instance.m_penultimateActivationRing.StartActionQueue();
	}

	public static void PlayNoRing()
	{
		PandoraOrbActions.m_instance.m_penultimateActivationNoRing.StartActionQueue();
	}

	public static void PlayFinalActivation()
	{
		PandoraOrbActions.m_instance.m_ultimateActivation.MakeCritical();
		PandoraOrbActions.m_instance.m_ultimateActivation.StartActionQueue();
	}

	public static void PlayPostFinalDeactivation()
	{
		PandoraOrbActions.m_instance.m_postUltimateDeactivation.MakeCritical();
		PandoraOrbActions.m_instance.m_postUltimateDeactivation.StartActionQueue();
	}

	protected void Awake()
	{
		PandoraOrbActions.m_instance = this;
	}
}
