/*
 * A single callback for an object that reacts when options change.
 */
using UnityEngine;

public interface IOptionListener
{
	void OnOptionChange ();
}
