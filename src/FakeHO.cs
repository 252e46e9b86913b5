/*
 * Runs a three-entry orb list: each label gets its name from kNameKeys, and at start, orbs already
 * marked taken through FakeOrb's state keys are removed from the list. FakeOrb calls OrbTaken and
 * then CheckCompleted on each pick. Once every key in m_orbTakenVars is true, the puzzle turns
 * inactive and its action queue runs as critical. A hint request only plays the help voice.
 */
using UnityEngine;
using System.Collections;

public class FakeHO : Empress1Puzzle
{
    protected const float StrikeoutTime = 0.5f;
    
    public string[] m_orbTakenVars;
    
    public ActionQueue m_actionQueue;
    
    /// <summary>
    /// Entry i goes with m_labels[i], m_objectStrikeouts[i] and FakeOrb.m_colorTakenVar[i + 1].
    /// </summary>
    [Localizable]
    public static readonly string[] kNameKeys = { 
                "Green Orb",
                "Purple Orb",
                "Golden Orb" };
    public HiddenObjectLabel[] m_labels;
    
    public Sprite[] m_objectStrikeouts;
    
    public override bool HelpAvailable
    {
        get
        {
            return false;
        }
    }
    
    public override HintMode GetHintMode()
    {
        return HintMode.HINT;
    }

    public override HintUsageMode OnHintRequest()
    {
        Subtitles.PlaySubtitle(m_helpVoice);
        return HintUsageMode.CONSUME;
    }
    
    public void CheckCompleted()
    {
        if (System.Array.TrueForAll(m_orbTakenVars, delegate (string s) { return StateManager.GetBool(s); }))
        {
            StartCoroutine(OnCompleted());
        }
    }
    
    /// <summary>
    /// color is 1-based like FakeOrb.m_colorTakenVar, so colour 1 uses slot 0; the strikeout is
    /// shown and animated only when UpdateName returns true.
    /// </summary>
    public void OrbTaken(int color)
    {
        m_labels[color - 1].Remove();
        if (m_labels[color - 1].UpdateName())
        {
            m_objectStrikeouts[color - 1].renderer.enabled = true;
            StartCoroutine(AnimateStrikeout(m_objectStrikeouts[color - 1]));
        }
    }
    
    protected override IEnumerator OnCompleted()
    {
        Active = false;
        m_actionQueue.MakeCritical();
        m_actionQueue.StartActionQueue();
        yield break;
    }
    
    protected void Start()
    {
        InventoryDisplay.TurnOff();
        // Active only while at least one orb key is still false.
        if (System.Array.Exists(m_orbTakenVars, delegate (string s) { return !StateManager.GetBool(s); }))
        {
            Active = true;
        }
        for (int i = 0; i < 3; i++)
        {
            m_labels[i].Add(kNameKeys[i]);
            if (StateManager.GetBool(FakeOrb.m_colorTakenVar[i + 1]))
            {
                m_labels[i].Remove();
            }
            else
            {
                // Orbs not yet taken hide their strikeout; taken ones keep it as placed in the
                // scene.
                m_objectStrikeouts[i].renderer.enabled = false;
            }
            m_labels[i].UpdateName();
        }
    }
    
    protected IEnumerator AnimateStrikeout(Sprite strikeout)
    {
        float endTime = Time.time + StrikeoutTime;
        while (Time.time < endTime)
        {
            // t falls from 1 to 0 over StrikeoutTime; for example, 0.25 s after the start t is
            // 0.5, so m_rightBorder is set to 0.5.
            float t = (endTime - Time.time) / StrikeoutTime;
            strikeout.m_rightBorder = t;
            strikeout.SyncWithAtlas();
            yield return 1;
        }
        // Set to exactly 0 afterwards, because the last loop frame usually ends before t reaches
        // 0.
        strikeout.m_rightBorder = 0;
        strikeout.SyncWithAtlas();
        yield break;
    }
}
