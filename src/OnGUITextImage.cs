using UnityEngine;

	// OnGUITextImage extends OnGUIText to display an image with the text.
	// The image can be beside or below the text.



/// <summary>
/// Draws the image beside or under the translated text; with no image set it lays out exactly like
/// the text alone.
/// </summary>
public class OnGUITextImage : OnGUIText
{
	public OnGUITextImagePlacement m_placement;

	public Texture Image { get; set; }
	
	protected override void OnGUI()
	{
		if (!Visible)
			return;

		// In the book, the book's matrix and group place the area, as for OnGUIText.
		GUI.matrix = m_isInBook ? Book.AdjustedMatrix : SystemGUI.AdjustedMatrix;
		if (m_isInBook)
			GUILayout.BeginArea(Book.GroupRect);
		
		GUILayout.BeginArea(m_isInBook ? Book.AdjustedRect(m_rect) : m_rect);

		// Leading flexible space pushes content down; together with the trailing one it centres
		// the block vertically.
		if (!m_alignToTop)
			GUILayout.FlexibleSpace();
	
		if (m_placement == OnGUITextImagePlacement.RIGHT && Image != null)
		{
			// Flexible space on both sides centres the image horizontally within the area.
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Image);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		GUILayout.Label(Text, m_skin == null ? m_style : m_skin.GetStyle(m_styleInSkin));
		
		if (m_placement == OnGUITextImagePlacement.BELOW && Image != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(Image);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		if (m_isInBook)
			GUILayout.EndArea();
	}
}
