/*
 * Lets a component stop the ambient track or the background music.
 */
using UnityEngine;

public class Ambient : MonoBehaviour {
    public void StopAmb() {
        AudioManager.StopAmb();
    }

    public void StopBGM() {
        AudioManager.StopBGM();
    }
}
