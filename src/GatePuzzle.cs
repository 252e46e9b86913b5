/*
 * Each button flips its own subset of lights; when every light in m_lights is lit, the base
 * completion runs, followed by the action queue as critical. All lights start off. The puzzle is
 * active from the moment its zoom-up begins opening until it finishes closing.
 */
using UnityEngine;
using System.Collections;

public class GatePuzzle : Empress1Puzzle
{
    public GateLight[] m_lights;
    public ActionQueue m_actionQueue;
    
    public void ToggleLights(GateLight[] lights)
    {
        foreach (GateLight light in lights)
        {
            light.Lit = !light.Lit;
        }
        // Rechecked after every press, so the puzzle completes on the press that lights the last
        // light.
        CheckCompleted();
    }
    
    protected void Start()
    {
        foreach (GateLight light in m_lights)
        {
            light.Lit = false;
        }
    }
    
    protected void CheckCompleted()
    {
        if (System.Array.TrueForAll(m_lights, delegate (GateLight light) { return light.Lit; }))
        {
            StartCoroutine(OnCompleted());
        }
    }
    
    protected override IEnumerator OnCompleted()
    {
        // The base completion finishes before the action queue starts.
        yield return StartCoroutine(base.OnCompleted());
        m_actionQueue.MakeCritical();
        m_actionQueue.StartActionQueue();
        yield break;
    }
    
    protected void OnZoomupBeganOpening()
    {
        Active = true;
    }
    
    protected override void OnZoomupFinishedClosing()
    {
        Active = false;
    }
}
