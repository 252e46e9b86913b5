/*
 * Completes when a goal DecantingWater calls Complete. After the base completion it sets
 * m_stateVar and loads m_ejectionNode through black.
 */
using System.Collections;
using UnityEngine;

public class DecantingPuzzle : Puzzle
{
	public string m_stateVar;

	public string m_ejectionNode;
	
	public void Complete()
	{
		base.StartCoroutine(this.OnCompleted());
	}

	protected void Start()
	{
		base.Active = true;
	}

	protected override IEnumerator OnCompleted()
	{
		yield return base.StartCoroutine(base.OnCompleted());
		StateManager.Set(this.m_stateVar, true);
		SceneLoader.LoadSceneThroughBlack(this.m_ejectionNode);

        
		yield break;
	}
    
}
