/*
 * Each button adds its value to the total for the row it rests in, and the displays show the three
 * totals. The puzzle completes only once "gdsouth_21_knowsCode" is set and the totals are 16, 12
 * and 18. Hints follow that flag: without it, a request falls through; with it, the puzzle can be
 * skipped after m_skipTime. A help request plays the help voice, followed by a line chosen by the
 * flag.
 */
using UnityEngine;
using System.Collections;

public class IntegerPuzzle : Empress1Puzzle
{        
    public IntegerButton[] m_buttons;
    public IntegerDisplay[] m_displays;
    public ActionQueue m_actionQueue;
    
    public SubtitledAudio m_hasCode;
    public SubtitledAudio m_noCode;
    
    public int[] m_startPositions;
    
    public override HintMode GetHintMode()
    {
        if (!StateManager.GetBool("gdsouth_21_knowsCode"))
        {
            return HintMode.HINT;
        }
        else if (m_timePassed >= m_skipTime)
        {
            return HintMode.SKIP;
        }
        return HintMode.CANTSKIP;
    }

    public override HintUsageMode OnHintRequest()
    {
        if (!StateManager.GetBool("gdsouth_21_knowsCode"))
        {
            // FALLTHROUGH without the code; with it, the puzzle is skipped once m_timePassed
            // reaches m_skipTime, and before that the answer is FREE.
            return HintUsageMode.FALLTHROUGH;
        }
        else if (m_timePassed >= m_skipTime)
        {
            Skip();
            return HintUsageMode.CONSUME;
        }
        return HintUsageMode.FREE;
    }
    
    public void CheckCompleted()
    {
        // One total per row, indexed by each button's m_position from 0 to 2.
        int[] totals = new int[] {0, 0, 0};
        foreach (IntegerButton b in m_buttons)
        {
            totals[b.m_position] += b.m_value;
        }
        for (int i = 0; i < m_displays.Length; i++)
        {
            m_displays[i].Display(totals[i]);
        }
        if (StateManager.GetBool("gdsouth_21_knowsCode") && totals[0] == 16 && totals[1] == 12 && totals[2] == 18)
        {
            StartCoroutine(OnCompleted());
        }
    }
    
    public override void OnHelpRequest()
    {
        // Ignored while any subtitle is playing, so voice lines do not overlap.
        if (m_helpVoice != null && !Subtitles.IsPlaying)
        {
            StartCoroutine(PlayHintVoice());
        }
    }

    protected override IEnumerator OnCompleted()
    {
        yield return StartCoroutine(base.OnCompleted());
        m_actionQueue.MakeCritical();
        m_actionQueue.StartActionQueue();
        yield break;
    }
    
    protected void Start()
    {
        for (int i = 0; i < m_buttons.Length; i++)
        {
            IntegerButton b = m_buttons[i];
            b.ParentPuzzle = this;
            // m_startPositions pairs with m_buttons by index.
            b.SetPosition(m_startPositions[i]);
        }
    }
    
    protected void OnZoomupBeganOpening()
    {
        Active = true;
        // Recounts on opening so the displays show current totals.
        CheckCompleted();
    }
    
    protected IEnumerator PlayHintVoice()
    {
        Subtitles.PlaySubtitle(m_helpVoice);
        // A fixed pause lets the help line play before the follow-up.
        yield return new WaitForSeconds(4.95f);
        
        if (StateManager.GetBool("gdsouth_21_knowsCode"))
        {
            Subtitles.PlaySubtitle(m_hasCode);
        }
        else
        {
            Subtitles.PlaySubtitle(m_noCode);
        }
    }
}
