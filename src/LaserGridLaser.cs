/*
 * Draws one laser beam segment as a two-point LineRenderer between two endcap transforms, and
 * flickers its brightness every frame.
 */
using UnityEngine;

public class LaserGridLaser : MonoBehaviour {
    public Transform m_endcapA;
    public Transform m_endcapB;
    
    public const float m_endOffset = 22.0f;
    
    protected LineRenderer m_lr;
    protected Material m_endcapMaterialA;
    protected Material m_endcapMaterialB;
    
    public void Awake() {
        m_lr = GetComponent<LineRenderer>();
        // Each endcap gets its own material copy for Update's tint; OnDestroy releases them.
        m_endcapMaterialA = m_endcapA.renderer.material;
        m_endcapMaterialB = m_endcapB.renderer.material;
    }
    
    protected void OnDestroy() {
        Destroy(m_endcapMaterialA);
        Destroy(m_endcapMaterialB);
    }
    
    /// <summary>
    /// Both ends of the line are pulled inward along the beam by m_endOffset so it stops short of
    /// the endcaps. The line and the endcaps are all shifted one unit along negative Z. Endcap A is
    /// turned 180 degrees from endcap B, so the two face opposite ways along the beam.
    /// </summary>
    public void Span(Vector3 a, Vector3 b) {
        m_lr.SetVertexCount(2);
        
        Vector3 delta = b - a;
        Vector3 direction = delta.normalized;
        m_lr.SetPosition(0, a - Vector3.forward + direction * m_endOffset);
        m_lr.SetPosition(1, b - Vector3.forward - direction * m_endOffset);
        
        m_endcapA.position = a - Vector3.forward;
        float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
        m_endcapA.rotation = Quaternion.Euler(0.0f, 0.0f, angle + 180.0f);
        m_endcapB.position = b - Vector3.forward;
        m_endcapB.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
    }
    
    protected void Update() {
        // White is scaled by a random factor between 0.9 and 1.0 each frame, and the endcaps get
        // half of that as their tint.
        Color color = Color.white * Random.Range(0.9f, 1.0f);
        m_lr.SetColors(color, color);
        m_endcapMaterialA.SetColor("_TintColor", color * 0.5f);
        m_endcapMaterialB.SetColor("_TintColor", color * 0.5f);
    }
}
