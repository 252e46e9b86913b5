/*
 * Sets a light sprite to the colour scheme stored in state. When the stored previous scheme
 * differs from the current one, it animates the change after the screen fade. Start reads both
 * scheme indices, forces the previous one to 4 on the first visit and forces the new one to 4 once
 * the quest flag is set. LightChange then fades through the off sprite and records the new index
 * as the previous one, so the same change does not play again.
 */
using UnityEngine;
using System.Collections;

public class ArtLight : MonoBehaviour
{
    public const string m_oneShotVar = "art_04_oneShotFired";
    public const string m_colorVar = "art_04_colourScheme";
    public const string m_oldColorVar = "art_04_oldColourScheme";
    public const string m_questVar = "quest_has_sceptre";
    
    public SpriteUV m_offSprite;
    
    public SpriteUV[] m_colorSprites;
    
    public AudioClip m_daylightFadeSFX;
    public AudioClip m_lightOffOnSFX;
    public AudioClip m_lightOnSFX;
    
    /// <summary>
    /// Fetched from this object in Start; LightChange uses it, so Start has to run before the
    /// coroutine starts.
    /// </summary>
    protected Sprite m_sprite;
    
	protected void Start()
    {
        m_sprite = GetComponent<Sprite>();
        int oldColor = StateManager.GetInt(m_oldColorVar);
        int newColor = StateManager.GetInt(m_colorVar);
        if (!StateManager.GetBool(m_oneShotVar))
        {
            // initialize
            oldColor = 4;
            StateManager.Set(m_oneShotVar, true);
        }
        if (StateManager.GetBool(m_questVar))
        {
            newColor = 4;
        }
        // Shows the previous scheme first, so any animation starts from the look last seen.
        m_sprite.SetSpriteUV(m_colorSprites[oldColor]);
        if (oldColor != newColor)
        {
            StartCoroutine(LightChange(oldColor, newColor));
        }
    }
    
    protected IEnumerator LightChange(int oldColor, int newColor)
    {
        // Held for the whole coroutine and released by the Subtract at the end.
        SkippableLockout.Add();
        yield return new WaitForSeconds(FullscreenFader.s_blackFadingTime + 0.2f);
        if (oldColor == 4)
        {
            // turning on from daylight.
            AudioManager.PlaySFX(m_daylightFadeSFX);
            yield return m_sprite.FadeToSpriteUV(m_offSprite, 3.5f);
            yield return new WaitForSeconds(0.8f);
            AudioManager.PlaySFX(m_lightOnSFX);
            yield return m_sprite.FadeToSpriteUV(m_colorSprites[newColor], 1f);
        }
        else if (newColor == 4)
        {
            // turning off to daylight.
            yield return m_sprite.FadeToSpriteUV(m_offSprite, 0.5f);
            yield return m_sprite.FadeToSpriteUV(m_colorSprites[newColor], 2f);
        }
        else
        {
            AudioManager.PlaySFX(m_lightOffOnSFX);
            yield return m_sprite.FadeToSpriteUV(m_offSprite, 0.5f);
            yield return new WaitForSeconds(0.8f);
            yield return m_sprite.FadeToSpriteUV(m_colorSprites[newColor], 1f);
        }
        // Written only after all fades finish; once saved, the next Start finds both indices equal
        // and starts no animation.
        StateManager.Set(m_oldColorVar, newColor);
        SkippableLockout.Subtract();
    }
}
