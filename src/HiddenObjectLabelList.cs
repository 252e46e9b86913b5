using UnityEngine;

/// <summary>
/// The find list of a hidden-object scene: its labels and, at the same index, each label's
/// strikeout sprite.
/// </summary>
[AddComponentMenu("Hidden Object Scenes/HiddenObjectLabelList")]
public class HiddenObjectLabelList : MonoBehaviour
{
	public HiddenObjectLabel[] m_labels;
	public Sprite[] m_strikeouts;
	
	public HiddenObjectLabel[] Labels
	{
		get { return m_labels; }
	}
	
	public Sprite[] Strikeouts
	{
		get { return m_strikeouts; }
	}
}
