using UnityEngine;

/// <summary>
/// One slot of the find list. It counts the objects still to find under it (several objects can
/// share a name) and shows the localised name on the TextMesh in its children.
/// </summary>
[AddComponentMenu("Hidden Object Scenes/HiddenObjectLabel")]
public class HiddenObjectLabel : MonoBehaviour
{
	/// <summary>
	/// The name the slot is set up with; the last name added replaces it.
	/// </summary>
	public string m_name = string.Empty;
	
	protected int m_count = 0;
	protected bool m_justEmptied = false;
	
	public string Name
	{
		get { return m_name; }
	}
	
	public void Add(string prettyName)
	{
		m_count++;
		m_name = prettyName;
	}
	
	public void Remove()
	{
		if (m_count == 0)
			return;
		
		m_count--;
		if (m_count == 0)
			m_justEmptied = true;
	}
	
	public void Clear()
	{
		m_count = 0;
		m_justEmptied = false;
	}
	
	/// <summary>
	/// Shows the name, with the count when more than one is left, and returns true once after the
	/// last name was removed, so the caller strikes the label out.
	/// </summary>
	public bool UpdateName()
	{
		string text = LocalText.Get(m_name);
		if (m_count > 1)
			text += " (" + m_count + ")";
		GetComponentInChildren<TextMesh>().text = text;
		
		bool emptied = m_justEmptied;
		m_justEmptied = false;
		return emptied;
	}
}
