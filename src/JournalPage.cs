/*
 * A journal page showing localised text for m_textKey through its OnGUIText, which Offset moves in
 * both world space and GUI space.
 */
using UnityEngine;

public class JournalPage : MonoBehaviour {
    public const float m_scaleFactor = 0.78125f;
    public string m_textKey;
    protected OnGUIText m_textDisplay;
    public void Offset(Vector2 offset) {
        transform.position = new Vector3(transform.position.x + offset.x * m_scaleFactor, 
            transform.position.y + offset.y * m_scaleFactor, transform.position.z);
        // The world move is scaled by 0.78125 while the GUI rect moves by the raw offset, with y
        // subtracted because GUI y grows downward.
        m_textDisplay.m_rect.x += offset.x;
        m_textDisplay.m_rect.y -= offset.y;
    }
    protected void Awake() {
        m_textDisplay = GetComponent<OnGUIText>();
        m_textDisplay.Text = LocalText.Get(Stringx.InterpretEscapeStrings(m_textKey));
        m_textDisplay.Visible = true;
    }
}
