//******************************************************************************
using UnityEngine;

//******************************************************************************
/// <summary>  A clue page whose sprites are only shown for set state variables.
/// 
/// 
/// </summary>
public class CluePage : MonoBehaviour {
    /// <summary>
    /// Scales an offset into world units for the transform; the text rect moves by the unscaled
    /// offset.
    /// </summary>
    public const float m_scaleFactor = 0.78125f;

    public string m_textKey;
    public string[] m_vars;
    public Sprite[] m_sprites;

    protected OnGUIText m_textDisplay;

    protected void Awake() {
        m_textDisplay = GetComponent<OnGUIText>();
        m_textDisplay.Text = Stringx.InterpretEscapeStrings(m_textKey);
        m_textDisplay.Visible = true;

        // m_vars and m_sprites are parallel arrays: sprite i is blanked unless bool variable i is
        // set. m_sprites therefore needs at least as many entries as m_vars.
        for (int i = 0; i < m_vars.Length; i++) {
            if (!StateManager.GetBool(m_vars[i])) {
                m_sprites[i].SetSpriteUV(null);
            }
        }
    }
	
    public void Offset(Vector2 offset) {
        transform.position = new Vector3(transform.position.x + offset.x * m_scaleFactor, transform.position.y + offset.y * m_scaleFactor, transform.position.z);
        m_textDisplay.m_rect.x += offset.x;
        // Subtracted because GUI rect y grows downward while world y grows upward.
        m_textDisplay.m_rect.y -= offset.y;
    }
}
