/*
 * A single hook for an object that resets its profile-bound state.
 */
using UnityEngine;

public interface IProfileDependent
{
	void ProfileReset ();
}
