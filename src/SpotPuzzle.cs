/*
 * A spot-the-difference puzzle that tracks one bool state variable per difference. It subscribes
 * to each variable on Start and unsubscribes on OnDisable. Every change recounts the variables
 * that are still false, updates the on-screen counter, and starts completion once the count
 * reaches zero.
 */
using UnityEngine;

public class SpotPuzzle : Puzzle, IStateListener
{
	[Localizable]
	public const string kTextKey = "Differences Remaining";

	public string[] m_vars;
	public TextMesh m_text;
	public TextMesh m_counter;

	public void OnStateChange ()
	{
		int unfound = UnfoundCount ();
		if (unfound == 0) {
			StartCoroutine (OnCompleted ());
		}
		m_counter.text = unfound.ToString ();
	}

	protected void Start ()
	{
		Active = true;
		foreach (string var in m_vars) {
			StateManager.Subscribe (var, this);
		}
		InventoryDisplay.TurnOff ();
		m_text.text = LocalText.Get (kTextKey);
		m_counter.text = UnfoundCount ().ToString ();
	}

	protected int UnfoundCount ()
	{
		return System.Array.FindAll (m_vars, s => !StateManager.GetBool (s)).Length;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		foreach (string var in m_vars) {
			StateManager.Unsubscribe (var, this);
		}
	}
}
