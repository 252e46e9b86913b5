/*
 * Checks the slider combination when the lever is pulled. If the clue flag is set and every slider
 * is at its goal, it runs the completion action queue; otherwise all sliders slide back to
 * position 0. Hints depend on the clue: without it, help plays a separate voice and hint requests
 * fall through. With the clue, a skip is offered once m_timePassed reaches m_skipTime.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MausPuzzle : Empress1Puzzle {
    public MausSlider[] m_sliders;
    public ActionQueue m_actionQueue;
    public SubtitledAudio m_noClueHelpVoice;
    
    public void OnLever() {
        // A slider's m_position is set when its slide starts, so a lever pulled mid-slide checks
        // the slider's target position.
        if(HasClue() && Array.TrueForAll(m_sliders, m => m.m_position == m.m_goalPosition)) {
            StartCoroutine(OnCompleted());
        } else {
            foreach(MausSlider m in m_sliders) {
                m.SeekPosition(0);
            }
        }
    }
    
    public override void OnHelpRequest() {
        if(Subtitles.IsPlaying) {
            return;
        }
        
        if(HasClue()) {
            Subtitles.PlaySubtitle(m_helpVoice);
        } else {
            Subtitles.PlaySubtitle(m_noClueHelpVoice);
        }
    }
    
    public override HintMode GetHintMode() {
        if(!HasClue()) {
            return HintMode.HINT;
        }
        if(m_timePassed >= m_skipTime) {
            return HintMode.SKIP;
        }
        
        return HintMode.CANTSKIP;
    }
    
    public override HintUsageMode OnHintRequest() {
        if(!HasClue()) {
            return HintUsageMode.FALLTHROUGH;
        } else if(m_timePassed >= m_skipTime) {
            Skip();
            return HintUsageMode.CONSUME;
        }
        
        return HintUsageMode.FREE;
    }
    
    protected override IEnumerator OnCompleted() {
        m_actionQueue.MakeCritical();
        m_actionQueue.StartActionQueue();
        yield break;
    }
    
    protected void OnZoomupBeganOpening() {
        OnMetaStateChange();
    }
    
    protected void OnMetaStateChange() {
        if(GetComponent<MetaState>().State == 1 && Layer.IsInputLayer(gameObject)) {
            Active = true;
        }
    }
    
    protected bool HasClue() {
        return StateManager.GetBool("clue_maus_1");
    }
}
