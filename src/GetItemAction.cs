/*
 * An action that starts the item acquisition animation, sets the state flag to true and then waits
 * on the animation. Skip sets the same flag, so skipping still gives the item.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class GetItemAction : Action
{
	public Sprite m_sprite;
	public InventoryItem m_item;
	public string m_stateVar = string.Empty;
	
	public override string ActionName
	{
		get { return "Get Item"; }
	}
	
	public override bool RequiresCritical
	{
		get { return true; }
	}

	protected override IEnumerator _StartAction()
	{
		Coroutine animation = InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite);
		StateManager.Set(m_stateVar, true);
		yield return animation;
	}
	
	public override void Skip()
	{
		StateManager.Set(m_stateVar, true);
	}
}
