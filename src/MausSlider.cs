/*
 * Moves a slider between the three fixed world x positions in m_xSet. When a drag ends it snaps to
 * the nearest position, sliding at m_slideSpeed units per second.
 */
using UnityEngine;
using System.Collections;

public class MausSlider : MonoBehaviour {
    public static float[] m_xSet = new float[]{-50.0f, 0.0f, 50.0f};
    public const float m_slideSpeed = 100.0f;
    
    public int m_position;
    public int m_goalPosition;
    
    public void SeekPosition(int pos) {
        StartCoroutine(SlideTo(pos));
    }
    
    protected void OnDragEnded() {
        SeekClosestPosition();
    }
    
    protected void SeekClosestPosition() {
        int closest = 0;
        
        // Neighbours are compared in pairs, which picks the nearest because the positions are
        // ordered. For example, x=30 is nearer 0 than -50, then nearer 50 than 0, so it picks 2.
        if(Mathf.Abs(transform.position.x - m_xSet[1]) < Mathf.Abs(transform.position.x - m_xSet[0])) {
            closest = 1;
        }
        if(Mathf.Abs(transform.position.x - m_xSet[2]) < Mathf.Abs(transform.position.x - m_xSet[1])) {
            closest = 2;
        }
        
        StartCoroutine(SlideTo(closest));
    }
    
    protected IEnumerator SlideTo(int pos) {
        float startX = transform.position.x;
        float endX = m_xSet[pos];
        float startTime = Time.time;
        float endTime = Time.time + Mathf.Abs(startX - endX) / m_slideSpeed;
        
        // The target is recorded before moving. The slide stops early if the slider is dragged
        // again, leaving m_position at this target until the next release.
        m_position = pos;
        do {
            yield return null;
            if(GetComponent<Draggable>().Dragging) { break; }
            
            transform.position = new Vector3(
                Mathf.SmoothStep(startX, endX, Mathf.InverseLerp(startTime, endTime, Time.time)),
                transform.position.y,
                transform.position.z
            );
        } while(Time.time < endTime);
    }
}
