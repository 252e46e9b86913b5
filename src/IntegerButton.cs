/*
 * A slider that rests at one of three heights in m_ySet, with index 0 at the top; its m_value
 * counts toward the total of the row it sits in. Dragging is clamped between m_ySet[2] and
 * m_ySet[0]. On release, the slider moves to the nearest height at m_slideSpeed units per second,
 * then has the puzzle recount.
 */
using UnityEngine;
using System.Collections;

public class IntegerButton : MonoBehaviour
{
    public const float m_slideSpeed = 200;
    public int m_position; // 0 is top, descends
    public int m_value;
    
    public IntegerPuzzle ParentPuzzle
    {
        get;
        set;
    }
    
    public float[] m_ySet;
    
    public void SetPosition(int pos)
    {
        m_position = pos;
        transform.position = new Vector3(transform.position.x, m_ySet[pos], transform.position.z);
    }
    
    protected void Start()
    {
        // A zero-width rect at the lowest height, so dragging is vertical only; this requires
        // m_ySet[0] to be above m_ySet[2].
        GetComponent<Draggable>().m_clampTo = new Rect(transform.position.x, m_ySet[2], 0, m_ySet[0] - m_ySet[2]);
    }
    
    protected void OnDragEnded()
    {
        SeekClosestPosition();
    }
    
    protected void SeekClosestPosition()
    {
        int closest = 0;
        // Chained comparisons; for example, with heights 100, 50, 0 and y = 30, height 50 beats
        // 100 (20 < 70), giving 1, and 0 does not beat 50 (30 < 20 is false), so the result stays
        // 1.
        if (Mathf.Abs(transform.position.y - m_ySet[1]) < Mathf.Abs(transform.position.y - m_ySet[0])) closest = 1;
        if (Mathf.Abs(transform.position.y - m_ySet[2]) < Mathf.Abs(transform.position.y - m_ySet[1])) closest = 2;
        StartCoroutine(SlideTo(closest));
    }
    
    protected IEnumerator SlideTo(int pos)
    {
        float startY = transform.position.y;
        float endY = m_ySet[pos];
        float startTime = Time.time;
        // Duration scales with distance: 100 units takes 0.5 s.
        float endTime = Time.time + Mathf.Abs(startY - endY) / m_slideSpeed;
        // Recorded before the slide, so totals use the target even if a new drag interrupts the
        // motion.
        m_position = pos;
        do
        {
            yield return 1;
            // A new drag ends the slide early, but CheckCompleted still runs.
            if (GetComponent<Draggable>().Dragging)
            {
                break;
            }
            transform.position = new Vector3(transform.position.x, Mathf.Lerp(startY, endY, Mathf.InverseLerp(startTime, endTime, Time.time)), transform.position.z);
        } while (Time.time < endTime);
        ParentPuzzle.CheckCompleted();
    }
}
