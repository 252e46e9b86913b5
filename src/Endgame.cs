/*
 * Persists across scenes and turns camera auto-shake and the endgame music override on or off. It
 * does this whenever either watched state variable changes and whenever a level loads. In excluded
 * levels both are switched off.
 */
using UnityEngine;

[RequireComponent(typeof(DontDestroyOnLoad))]
public class Endgame : MonoBehaviour, IStateListener {
    public string m_bgmOverrideVar = "arkDestructing";
    public AudioClip m_endgameBGM;

    public string m_autoShakeVar = "shakerEnabled";

    public string[] m_excludedLevels;
    
    public void OnStateChange() {
        CheckEndgame();
    }
    
    protected void Start() {
        StateManager.Subscribe( m_bgmOverrideVar, this );
        StateManager.Subscribe( m_autoShakeVar, this );

    }

    protected void CheckEndgame() {
        if ( System.Array.Exists( m_excludedLevels, delegate( string s ) { return s == Node.CurrentNode.NodeName;}) ) {
            Shaker.AutoShake = false;
            AudioManager.OverrideBGM( null );
        }
        else {
            // Outside excluded levels, shake follows its variable. The music override is only set
            // here while its variable is true and is never cleared on this branch.
            Shaker.AutoShake = StateManager.GetBool( m_autoShakeVar );

            if ( StateManager.GetBool( m_bgmOverrideVar ) )
                AudioManager.OverrideBGM( m_endgameBGM );
        }
    }

    protected void OnLevelWasLoaded() {
        CheckEndgame();
    }
}
