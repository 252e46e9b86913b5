/*
 * Shows one orb with the sprite for the current colour scheme and, on a click, records that colour
 * as taken and flies the orb off screen. The index stored under m_appearanceVar picks both the
 * sprite and the colour. Colour 0 ignores clicks, and a colour already collected starts
 * m_alreadyHasOrb instead. A new pick sets the colour key and this object's own taken key, then
 * reports to the FakeHO puzzle.
 */
using UnityEngine;
using System.Collections;

public class FakeOrb : MonoBehaviour
{
    protected const float FlyAwayTime = 2.0f;
    protected const float StrikeoutTime = 0.5f;
    
    public ActionQueue m_alreadyHasOrb;
    
    public string m_appearanceVar = "art_04_oldColourScheme";
    /// <summary>
    /// Indexed by colour; entry 0 is never set here because OnInputDown returns early for colour 0.
    /// </summary>
    public static string[] m_colorTakenVar = { 
                "cant take plain orb",
                "art_07_has_green_orb",
                "art_07_has_purple_orb",
                "art_07_has_golden_orb" };
    public string m_takenVar;
	
    public SpriteUV[] m_spriteUVs;
    
    public FakeHO m_puzzle;
    
    public AudioClip m_findSound;
    
    protected void Start()
    {
        if (StateManager.GetBool(m_takenVar))
        {
            // Already taken: no sprite, and moved to the ignore layer so it takes no input.
            GetComponent<Sprite>().SetSpriteUV(null);
            Layer.SetLayerRecursive(this.gameObject, Layer.GetIgnore(gameObject));
        }
        else
        {
            GetComponent<Sprite>().SetSpriteUV(m_spriteUVs[StateManager.GetInt(m_appearanceVar)]);
        }    
    }
    
    protected void OnInputDown(Vector2 position)
    {
        int color = StateManager.GetInt(m_appearanceVar);
        if (color == 0)
        {
            return;
        }
        if (StateManager.GetBool(m_colorTakenVar[color]))
        {
            m_alreadyHasOrb.StartActionQueue();
        }
        else
        {
            // The colour key feeds the puzzle's list, and m_takenVar hides this object in later
            // Starts.
            StateManager.Set(m_colorTakenVar[color], true);
            StateManager.Set(m_takenVar, true);
            StartCoroutine(_GetObject(this.gameObject));
            m_puzzle.OrbTaken(color);
            m_puzzle.CheckCompleted();
        }
    }
    
    protected IEnumerator _GetObject(GameObject ho)
    {
        AudioManager.PlaySFX(m_findSound);
        // The ignore layer blocks more clicks while the animation plays.
        ho.layer = Layer.GetIgnore(ho);
        
        Vector3 position = ho.transform.localPosition;
        bool leftSide = position.x < 0;
        // Brought to z -1000; the flight keeps that depth.
        position.z = -1000;
        ho.transform.localPosition = position;
        
        ho.animation.Play();
        yield return new WaitForSeconds(ho.animation.clip.length);
        float startTime = Time.time;
        Vector3 startPosition = ho.transform.localPosition;
        while (Time.time < startTime + FlyAwayTime)
        {
            // Progress in 0..1 from Mathfx.Cerp01 of the elapsed fraction; the orb heads to (0,
            // -800) while spinning up to 200 degrees, positive if it started left of centre,
            // negative otherwise.
            float t = Mathfx.Cerp01(0, 1, (Time.time - startTime) / FlyAwayTime);
            ho.transform.localPosition = Vector3.Lerp(startPosition, new Vector3(0, -800, -1000), t);
            ho.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, Vector3.forward * (leftSide ? 200 : -200), t);
            yield return 1;
        }
        ho.active = false;
    }
}
