/*
 * Turns the book one page back for a negative m_pageTurn, and forward otherwise. Its size is not
 * used.
 */
using UnityEngine;

public class JournalPageButton : MonoBehaviour {
	public int m_pageTurn;
	
	public void OnInputDown(Vector2 position) {
		if(m_pageTurn < 0) {
			Book.PrevPage();
		} else {
			Book.NextPage();
		}
	}
}
