/*
 * Three localization settings: off, a development mode, and fully on.
 */
using UnityEngine;

public enum LocalizationMode
{
	Off,
	Development,
	On
}
