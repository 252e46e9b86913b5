using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One challenge of the ChallengeGraph: a goal at a location, done when all its state variables
/// are true.
/// </summary>
public class ChallengeNode
{
	public ChallengeNode(string name, string location, List<string> vars, string hint)
	{
		Name = name;
		Location = location;
		Vars = vars;
		Hint = hint;
		Children = new List<ChallengeNode>();
		Prerequisites = new List<ChallengeNode>();
	}
	
	public string Name { get; private set; }
	
	/// <summary>
	/// The node (scene) name the challenge is at; null when the graph gives none.
	/// </summary>
	public string Location { get; private set; }
	
	/// <summary>
	/// The text the book shows when this challenge is hinted.
	/// </summary>
	public string Hint { get; private set; }
	
	/// <summary>
	/// The bool state variables that complete the challenge.
	/// </summary>
	public List<string> Vars { get; private set; }
	
	public List<ChallengeNode> Children { get; private set; }
	
	public List<ChallengeNode> Prerequisites { get; private set; }
	
	public bool Complete
	{
		get { return Vars.TrueForAll(delegate(string v) { return StateManager.GetBool(v); }); }
	}
	
	public bool PrerequisitesComplete()
	{
		return Prerequisites.TrueForAll(delegate(ChallengeNode pre) { return pre.Complete; });
	}
	
	/// <summary>
	/// Sets all the challenge's variables true.
	/// </summary>
	public void ForceComplete()
	{
		foreach (string v in Vars)
		{
			StateManager.Set(v, true);
		}
	}
}
