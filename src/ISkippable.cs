/*
 * Anything that can be skipped exposes one parameterless Skip method.
 */
using UnityEngine;

public interface ISkippable
{
	void Skip ();
}
