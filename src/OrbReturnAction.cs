/*
 * An action that loads, through black, the scene named by the saved orb location state string. It
 * requires critical status and removes it.
 */
using UnityEngine;
using System.Collections;
 
public class OrbReturnAction : Action
{
	public override string ActionName
	{
		get { return "Return to Orbsave"; }
	}
	
	public override bool RequiresCritical
	{
		get { return true; }
	}
	
	public override bool RemovesCritical
	{
		get { return true; }
	}


	protected override IEnumerator _StartAction()
	{
		SceneLoader.LoadSceneThroughBlack(StateManager.GetString("orb_savedLocation"));
		yield break;
	}
}
