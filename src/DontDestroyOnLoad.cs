using UnityEngine;

/// <summary>
/// Keeps its object (with its whole hierarchy) alive across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
}
