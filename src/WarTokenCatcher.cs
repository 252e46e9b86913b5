/*
 * Accepts war tokens: each entry in m_tokens pairs by index with an action queue, which is made
 * critical and started when that token is used. Any other item gets WrongItem, and nothing is
 * desired while the object is on layer 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarTokenCatcher : ItemUser
{
	public InventoryItem [] m_tokens;
	public ActionQueue [] m_actionQueues;

	public override ItemUsage TryUsing (InventoryItem item)
	{
		for (int i = 0; i < m_tokens.Length; i++) {
			if (item == m_tokens [i]) {
				m_actionQueues [i].MakeCritical ();
				m_actionQueues [i].StartActionQueue ();
				return ItemUsage.Accepted;
			}
		}
		return ItemUsage.WrongItem;
	}

	public override List<InventoryItem> DesiredItems ()
	{
		List<InventoryItem> desired = new List<InventoryItem> ();
		if (gameObject.layer == 10) {
			return desired;
		}
		foreach (InventoryItem item in m_tokens) {
			desired.Add (item);
		}
		return desired;
	}
}
