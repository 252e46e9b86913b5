using UnityEngine;

/// <summary>
/// Empty placeholder component; it only adds a menu entry.
/// </summary>
[AddComponentMenu("Localization/LocalizationManager")]
public class LocalizationManager : MonoBehaviour {

	// Use this for initialization
	protected void Start ()
	{
	}
}
