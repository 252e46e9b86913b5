/*
 * Holds an item's name, two icons and four string lists, which the constructor sets to empty
 * values so none starts out null.
 */
using UnityEngine;

public class InventoryItem : ScriptableObject
{
	public string m_name;
	public SpriteUV m_icon;
	public SpriteUV m_largeIcon;
	public string[] m_enablers;
	public string[] m_disablers;
	public string[] m_intEnablers;
	public string[] m_intDisablers;
	
	public InventoryItem()
	{
		m_name = string.Empty;
		m_enablers = new string[0];
		m_disablers = new string[0];
		m_intEnablers = new string[0];
		m_intDisablers = new string[0];
	}
}
