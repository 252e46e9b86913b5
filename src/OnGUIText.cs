using UnityEngine;

public class OnGUIText : MonoBehaviour {
	public Rect m_rect;
	public GUISkin m_skin;
	public string m_styleInSkin;
	public bool m_alignToTop;
	public GUIStyle m_style;
	public bool m_isInBook;

	/// <summary>
	/// Auto-properties start as false and null, so nothing is drawn until Visible is set.
	/// </summary>
	public bool Visible { get; set; }
	public string Text { get; set; }

	protected virtual void OnGUI( )
	{
		if(!Visible)
			return;

		if(m_isInBook)
		{
			// Our GUI.matrix is handled by the book.
			GUI.matrix = Book.AdjustedMatrix;
			
			// Place group according to how the book flips and adjusts.
			GUILayout.BeginArea(Book.GroupRect);

			// Place all the labels.
			GUILayout.BeginArea(Book.AdjustedRect(m_rect));

			// Flexible space on both sides centres the label vertically; with m_alignToTop only
			// the trailing space remains.
			if(!m_alignToTop)
				GUILayout.FlexibleSpace();

			// A skin, when set, wins over m_style.
			GUILayout.Label(Text, m_skin == null ? m_style : m_skin.GetStyle(m_styleInSkin));

			GUILayout.FlexibleSpace();

			// The two EndArea calls match the two BeginArea calls.
			GUILayout.EndArea();

			// Close the group
			GUILayout.EndArea();
		}
		else
		{
			// Determine GUI.matrix.
			GUI.matrix = SystemGUI.AdjustedMatrix;
			
			GUILayout.BeginArea(m_rect);

			if(!m_alignToTop)
				GUILayout.FlexibleSpace();
			
			GUILayout.Label(Text, m_skin == null ? m_style : m_skin.GetStyle(m_styleInSkin));
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndArea();
		}
	}
}
