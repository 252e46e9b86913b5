/*
 * Drags a transform sideways with touch or mouse input and lets it coast after release, clamped to
 * a horizontal range. OnInputDown starts a drag by registering this object as HybridInput's
 * interloper and moving it to the non-interactive layer. The drag callbacks then shift m_scrolled
 * by each step's x delta. InputUp hands the last delta to Update as a velocity that decays every
 * frame. ScrollToShow instead eases m_scrolled to a given x over a fixed time in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class HOListTouchScroller : MonoBehaviour, IInputInterloper {
    [SerializeField]
    private Transform m_scrolled;
    [SerializeField]
    private float m_moveThreshold;

    //Minimum and maximum x components of m_scrolled's position.
    [SerializeField]
    private float m_minimum;
    [SerializeField]
    private float m_maximum;

    //Drag data.
    private Vector2 m_lastInputPosition;
    /// <summary>
    /// Where the drag began; used only to decide whether the drag went far enough to count as a
    /// move rather than a tap.
    /// </summary>
    private Vector2 m_startInputPosition;
    private bool m_movedDuringDrag;
    private bool m_dragging;
    /// <summary>
    /// Horizontal distance per frame applied by Update while not dragging. A 10-unit last step
    /// moves 10, 9, 8.1 and so on, about 100 units in total.
    /// </summary>
    private float m_velocity;

    bool IInputInterloper.InputUp(Vector2 inputPosition, GameObject hitObject) {
        m_dragging = false;
        // Only the final step's delta becomes the velocity, not an average over the drag.
        m_velocity = inputPosition.x - m_lastInputPosition.x;
        HybridInput.RegisterInterloper(null);
        gameObject.layer = Layer.DEFAULT;
        // A release that never got past m_moveThreshold from the start returns false.
        return m_movedDuringDrag;
    }

    bool IInputInterloper.InputDown(Vector2 inputPosition, GameObject hitObject) {
        return true;
    }
    bool IInputInterloper.InputDrag(Vector2 inputPosition, GameObject hitObject) {
        MoveBy(inputPosition.x - m_lastInputPosition.x);
        // Distance is measured from the drag start, not from the last step, so many small steps
        // still add up past the threshold.
        if((m_startInputPosition - inputPosition).magnitude > m_moveThreshold) {
            m_movedDuringDrag = true;
        }
        m_lastInputPosition = inputPosition;

        return true;
    }
    public Coroutine ScrollToShow(Vector3 localPosition) {
        // The target x is the negated local x, e.g. a local x of 300 asks for x = -300 before
        // MoveTo clamps it.
        return StartCoroutine(MoveTo(-localPosition.x));
    }
    private void OnInputDown() {
        m_dragging = true;
        gameObject.layer = Layer.NON_INTERACTIVE;
        m_movedDuringDrag = false;
        HybridInput.RegisterInterloper(this);
        m_startInputPosition = HybridInput.LastInputPosition;
        m_lastInputPosition = HybridInput.LastInputPosition;
    }

    private void MoveBy(float distance) {
        Vector3 pos = m_scrolled.position;
        pos.x += distance;
        pos.x = Mathf.Clamp(pos.x, m_minimum, m_maximum);
        m_scrolled.position = pos;
    }
    private IEnumerator MoveTo(float xpos) {
        //A little slower than this and then player thinks the game is just slow.
        float duration = 0.33f;

        xpos = Mathf.Clamp(xpos, m_minimum, m_maximum);

        Vector3 initial = m_scrolled.position;
        Vector3 target = new Vector3(xpos, initial.y, initial.z);

        // Progress is elapsed / duration shaped by Mathfx.Sinerp; the position is set only on
        // frames where elapsed is still under duration.
        for(float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime) {
            m_scrolled.position = Vector3.Lerp(initial, target, Mathfx.Sinerp(0f, 1f, elapsed / duration));
            yield return 1;
        }
    }
    private void Update() {
        if(!m_dragging) {
            // Runs on every frame without a drag, and MoveBy's clamp keeps the coasting inside
            // m_minimum to m_maximum.
            MoveBy(m_velocity);
            m_velocity *= 0.90f;
        }
    }
}
