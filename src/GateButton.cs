/*
 * On release, plays a sound, shows the pressed sprite, toggles this button's lights through the
 * puzzle, and restores the up sprite 0.1 s later.
 */
using UnityEngine;
using System.Collections;

public class GateButton : MonoBehaviour
{
    public GateLight[] m_lights;
    public GatePuzzle m_puzzle;
    public SpriteUV m_downUV;
    public SpriteUV m_upUV;
    
    public AudioClip m_sfx;
	
    protected void OnInputUp(Vector2 pos)
    {
        StartCoroutine(ButtonPress());
    }
    
    protected IEnumerator ButtonPress()
    {
        AudioManager.PlaySFX(m_sfx);
        GetComponent<Sprite>().SetSpriteUV(m_downUV);
        m_puzzle.ToggleLights(m_lights);
        yield return new WaitForSeconds(0.1f);
        GetComponent<Sprite>().SetSpriteUV(m_upUV);
    }
}
