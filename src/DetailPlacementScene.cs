/*
 * Runs a puzzle in which Detail pieces are placed on goal points. A static instance lets each
 * Detail play a cycling placement sound and check whether all pieces are locked. Once they are,
 * OnCompleted holds the skippable lockout through the completion fanfare and sets the state
 * variable. It then starts the action queue or loads the ejection scene. While enabled, the scene
 * is the registered hint user, pointing hints at the first unlocked piece, and the inventory
 * display is off.
 */
using UnityEngine;
using System.Collections;

public class DetailPlacementScene : MonoBehaviour, IHintUser {
	
	public string m_stateVar;
	public string m_ejectionNode;
	public ActionQueue m_completionActionQueue;
	
	public Detail[] m_details;
	public Vector2[] m_slots;
	public AudioClip[] m_placementSFX;
	public HOHintRing m_hintEffect;
	public HiddenObjectClickAbsorber m_clickBlocker;

	protected int m_currentSFX = 0;
	protected static DetailPlacementScene m_instance;

	public static bool InDetailPlacementScene()
	{
		return m_instance;
	}

	public static void PlaceAllDetails()
	{
		if(m_instance)
			m_instance._PlaceAllDetails();
	}

	public static void PlayPlacementSound()
	{
		// Cycles through the clips in order; with three clips, the fourth placement plays the
		// first clip again.
		AudioManager.PlaySFX(m_instance.m_placementSFX[m_instance.m_currentSFX++ % m_instance.m_placementSFX.Length]);
	}

	public static void CheckCompleted()
	{
		if(System.Array.TrueForAll(m_instance.m_details, (Detail d) => { return d.Locked; } ))
			m_instance.StartCoroutine(m_instance.OnCompleted());
	}

	public void _PlaceAllDetails()
	{
		foreach(Detail detail in m_details)
		{
			if(!detail.Locked)
				detail.SetAsPlaced();
		}
	}
	
	public void ArrangeDetails()
	{
		for(int i = 0; i < m_details.Length; i++)
		{
			// m_slots needs at least as many entries as m_details, since each detail takes the
			// slot at its own index.
			m_details[i].transform.position = new Vector3(m_slots[i].x, m_slots[i].y, -20.0f);
			m_details[i].m_restPoint = m_slots[i];
		}
	}
	
	public HintMode GetHintMode()
	{
		return HintMode.HINT;
	}

	public HintUsageMode OnHintRequest()
	{
		Detail detail = System.Array.Find(m_details, (Detail d) => { return !d.Locked; });
		
		if(detail != null)
		{
			Instantiate(m_hintEffect, new Vector3(detail.m_goalPoint.x, detail.m_goalPoint.y, -50.0f), Quaternion.identity);
			
			// A hint is spent only when an unlocked detail remains; the hint ring appears at that
			// detail's goal point.
			return HintUsageMode.CONSUME;
		}
		
		return HintUsageMode.FREE;
	}
	
	void Start () 
	{
		m_instance = this;

		HintStatus.RegisteredHintUser = this;

		InventoryDisplay.TurnOff();
	}

	protected void OnDisable()
	{
		Screen.showCursor = true;
		m_instance = null;
		HintStatus.RegisteredHintUser = null;

		InventoryDisplay.TurnOn();
	}
	
	protected IEnumerator OnCompleted()
	{
		SkippableLockout.Add();

		if(m_ejectionNode != string.Empty)
			InventoryDisplay.TurnOn();

		yield return CompletionFanfare.Go();

		SkippableLockout.Subtract();

		if(m_stateVar != string.Empty)
			StateManager.Set(m_stateVar, true);
		
		// The action queue takes precedence; the ejection scene is loaded only when no queue is
		// assigned.
		if(m_completionActionQueue != null)
		{
			m_completionActionQueue.MakeCritical();
			m_completionActionQueue.StartActionQueue();
		}
		else if(m_ejectionNode != string.Empty)
		{
			SceneLoader.LoadSceneThroughBlack(m_ejectionNode);
		}
	}

	protected void OnInputUp(Vector2 position)
	{
		bool anyHit = false;

		foreach(Detail detail in m_details)
		{
			if(!detail.Locked)
			{
				detail.CheckProximity(position);

				if(detail.Locked)
					anyHit = true;
			}
		}

		// A click that locks no detail is passed on to the click blocker as a press.
		if(!anyHit)
			m_clickBlocker.OnInputDown(position);
	}
}
