/*
 * An action that starts a cinematic shake and finishes at once, without waiting.
 */
using UnityEngine;
using System.Collections;

public class CinematicShakeAction : Action
{
	public override string ActionName
	{
		get { return "Cinematic Shake"; }
	}

	protected override IEnumerator _StartAction()
	{
		Shaker.CinematicShake();
		yield break;
	}
}
