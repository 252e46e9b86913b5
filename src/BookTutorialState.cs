/*
 * Inspector data for one tutorial step: which panes to show, where the button goes, and which tab
 * to select.
 */
using UnityEngine;

[System.Serializable]
public class BookTutorialState {
	public string m_stateName;
	public BookTutorialPane[] m_show;
	public Vector3 m_buttonLocation;
	public BookTab m_bookTab;
}
