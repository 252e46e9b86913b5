/*
 * Holds the interaction icon prefabs and spawns one at the origin for a given interaction type,
 * using the enum value as the array index.
 */
using UnityEngine;

[RequireComponent(typeof(DontDestroyOnLoad))]
public class InteractTipManager : MonoBehaviour {
	protected static InteractTipManager m_instance;

	public GameObject[] m_interactIconPrefabs;

	public static GameObject SpawnIcon(InteractionType type)
	{
		// The prefab array order must match the InteractionType values.
		return Instantiate(m_instance.m_interactIconPrefabs[(int)type], Vector3.zero, Quaternion.identity) as GameObject;
	}

	protected void Awake()
	{
		if(m_instance == null)
		{
			m_instance = this;
		}
		else
		{
			Debug.LogWarning("Tried to set up multiple InteractTipManagers", this);
		}
	}
}
