/*
 * On tap, once the plate-removed flag is set and no lever animation is playing, plays the lever
 * animation and sound and asks the puzzle to check the sliders.
 */
using UnityEngine;

public class MausLever : MonoBehaviour {
    public MausPuzzle m_puzzle;
    public AudioClip m_sfx;
    
    protected void OnInputDown(Vector2 position) {
        if(StateManager.GetBool("maus_3_plateRemoved")) {
            if(!animation.isPlaying) {
                AudioManager.PlaySFX(m_sfx);
                animation.Play();
                
                m_puzzle.OnLever();
            }
        }
    }
}
