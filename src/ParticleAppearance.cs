using UnityEngine;

/// <summary>
/// Reveal emitter states.
/// </summary>
public enum ParticleAppearance
{
	/// <summary>
	/// ON, OFF or NONLOCKOUT.
	/// </summary>
	ON,
	OFF,
	NONLOCKOUT,
}
