/*
 * Resets the book and the hint status once, when this object starts.
 */
using UnityEngine;

public class EndGameResetter : MonoBehaviour {
	void Start () 
	{
		Book.ResetAndHide();
		HintStatus.ResetStatus();
	}
}
