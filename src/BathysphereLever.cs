/*
 * Picks one of four action queues when input is released on this object. A set quick flag runs the
 * quick queue and stops there. Otherwise the three clue flags are counted, and a count of zero,
 * one to two, or three starts the no-parts, partial-parts or all-parts queue.
 */
using UnityEngine;

public class BathysphereLever : MonoBehaviour
{
	public ActionQueue m_noPartsActionQueue;
	public ActionQueue m_partialPartsActionQueue;
	public ActionQueue m_allPartsActionQueue;
	public ActionQueue m_quickActionQueue;	
	
	public string m_passwordVar1 = "clue_gdsouth_1";
	public string m_passwordVar2 = "clue_gdsouth_2";
	public string m_passwordVar3 = "clue_gdsouth_3";
	public string m_quickVar = "gdsouth_12_tram_used";

	
	protected void OnInputUp(Vector2 pos)
	{
		if(StateManager.GetBool(m_quickVar))
		{
			// Only the quick and all-parts queues are made critical before they start.
			m_quickActionQueue.MakeCritical();
			m_quickActionQueue.StartActionQueue();
			return;
		}
		
		int numPartsFound = 0;
		
		if(StateManager.GetBool(m_passwordVar1))
			numPartsFound++;
			
		if(StateManager.GetBool(m_passwordVar2))
			numPartsFound++;
			
		if(StateManager.GetBool(m_passwordVar3))
			numPartsFound++;			
		
		if(numPartsFound == 0)
		{
			m_noPartsActionQueue.StartActionQueue();
		}
		
		if(numPartsFound > 0 && numPartsFound < 3)
		{
			m_partialPartsActionQueue.StartActionQueue();
		}
		
		if(numPartsFound == 3)
		{
			m_allPartsActionQueue.MakeCritical();
			m_allPartsActionQueue.StartActionQueue();
		}
	}
}
