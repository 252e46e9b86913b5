/*
 * Holds a light's on/off state and keeps its renderer visible exactly when lit.
 */
using UnityEngine;

public class GateLight : MonoBehaviour
{
    protected bool m_lit;
    
    public bool Lit
    {
        get
        {
            return m_lit;
        }
        set
        {
            m_lit = value;
            renderer.enabled = value;
        }
    }
}
