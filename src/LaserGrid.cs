/*
 * Runs a sequence of laser grid levels. Update starts LevelTransition whenever no level exists or
 * the current one reports Completed. Each transition destroys the finished level, instantiates the
 * next prefab from m_levels and fires its laser. After the last level, OnCompleted sets the
 * completion flags and loads the next scene, and m_changingLevel stops Update from starting a
 * second transition while one is running.
 */
using UnityEngine;
using System.Collections;

public class LaserGrid : Empress1Puzzle {
    
    /// <summary>
    /// Lets static PlayRotateSound reach the enabled grid; set in OnEnable, null after OnDisable.
    /// </summary>
    protected static LaserGrid m_instance = null;
    
    public LaserGridLevel[] m_levels;
    public SpriteAnimation m_transition;
    public AudioClip m_rotateSound;
    public AudioClip m_levelCompleteSound;
    
    protected LaserGridLevel m_currentLevelComponent = null;
    protected int m_currentLevelIndex;
    protected bool m_changingLevel = false;
    
    public static void PlayRotateSound() {
        // Requires an enabled LaserGrid, because the sound is read through m_instance.
        AudioManager.PlaySFX(m_instance.m_rotateSound);
    }
    
    protected void Awake() {
        Active = true;
        m_currentLevelIndex = 0;
    }
    
    protected void OnEnable() {
        m_instance = this;
    }
    
    protected override void OnDisable() {
        base.OnDisable();
        m_instance = null;
    }
    
    protected override void Update() {
        base.Update();
        
        if(m_currentLevelComponent == null || m_currentLevelComponent.Completed) {
            // The saved completion flag stops further transitions once OnCompleted has set it,
            // even though no level object remains.
            if(!m_changingLevel && !StateManager.GetBool("art_09_completed")) {
                StartCoroutine(LevelTransition());
            }
        }
    }
    
    protected override IEnumerator OnCompleted() {
        SkippableLockout.Add();
        StateManager.Set("art_09_completed", true);
        StateManager.Set("art_04_rightAlcoveDone", true);
        yield return CompletionFanfare.Go();
        SkippableLockout.Subtract();
        SceneLoader.LoadSceneThroughBlack("art_12");
    }
    
    protected IEnumerator LevelTransition() {
        SkippableLockout.Add();
        m_changingLevel = true;
        
        yield return new WaitForSeconds(0.6f);
        
        // On the first call no level exists yet, so the index stays at 0 and level 0 is built
        // without the outgoing animation or sound.
        if(m_currentLevelComponent != null) {
            AudioManager.PlaySFX(m_levelCompleteSound);
            yield return m_transition.Play();
            m_currentLevelComponent.ClearLaser();
            Destroy(m_currentLevelComponent.gameObject);
            m_currentLevelIndex++;
        }
        
        // When the index passes the last level, completion starts instead. OnCompleted sets
        // art_09_completed before its first yield, so Update does not start another transition
        // once m_changingLevel is cleared.
        if(m_currentLevelIndex < m_levels.Length) {
            m_currentLevelComponent = Instantiate(m_levels[m_currentLevelIndex],
                                                  m_levels[m_currentLevelIndex].transform.position,
                                                  m_levels[m_currentLevelIndex].transform.rotation) as LaserGridLevel;
            
            yield return new WaitForSeconds(0.4f);
            
            yield return m_transition.PlayBackwards();
            
            yield return new WaitForSeconds(0.2f);
            
            m_currentLevelComponent.FireLaser();
        } else {
            StartCoroutine(OnCompleted());
        }
        
        m_changingLevel = false;
        SkippableLockout.Subtract();
    }
}
