/*
 * Starts the tutorial's next step when this button is released.
 */
using UnityEngine;

public class BookTutorialButton : MonoBehaviour {
	public BookTutorial m_tutorial;

	public void OnInputUp(Vector2 position) {
		StartCoroutine(m_tutorial.Advance());
	}
}
