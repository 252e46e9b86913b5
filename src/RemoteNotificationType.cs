/*
 * Notification kinds as distinct bit values, so several can be OR-combined; None is zero.
 */
using UnityEngine;

public enum RemoteNotificationType
{
	None = 0,
	Badge = 1,
	Sound = 2,
	Alert = 4,
}
