/*
 * One hex tile: clicking an unfixed tile turns it a sixth of a turn and has the puzzle recheck
 * power. m_connections marks which of the six sides conduct before rotation, and m_rotation counts
 * sixths turned. Setting Lit either plays the goal animation with a sound or swaps the lit and
 * unlit sprites, and only when the value changes. The meta state decides whether the tile is
 * clickable and conducting.
 */
using UnityEngine;
using System.Collections;

public class HexCircuitPuzzlePiece : MonoBehaviour
{
    public const float m_rotationTime = 0.16f;
    
    public bool m_fixed;
    public bool m_isSource;
    public bool m_isGoal;
    
    public SpriteAnimation m_goalAnimation;
    
    public AudioClip m_rotationSound;
    public AudioClip m_goalOnSound;
    public AudioClip m_goalOffSound;
    
    public SpriteUV m_unlitUV;
    public SpriteUV m_litUV;
    
    public int m_gridX;
    public int m_gridY;
    
    public int m_rotation;
    
    /// <summary>
    /// Side i faces direction (i + m_rotation) % 6 when the puzzle's GetNeighbours reads it.
    /// </summary>
    public bool[] m_connections = new bool[6];
    
    protected bool m_lit;
    
    /// <summary>
    /// Set by OnMetaStateChange; the flood never passes into broken pieces.
    /// </summary>
    public bool Broken
    {
        get;
        set;
    }
    
    /// <summary>
    /// Flood marker cleared by the puzzle at the start of every CheckConnections.
    /// </summary>
    public bool Processed
    {
        get;
        set;
    }
    
    public virtual bool Lit
    {
        get
        {
            return m_lit;
        }
        set
        {
            if (value != m_lit)
            {
                if (m_isGoal)
                {
                    if (value)
                    {
                        m_goalAnimation.Play();
                        AudioManager.PlaySFX(m_goalOnSound);
                    }
                    else
                    {
                        m_goalAnimation.PlayBackwards();
                        AudioManager.PlaySFX(m_goalOffSound);
                    }
                }
                else
                {
                    if (value)
                    {
                        GetComponent<Sprite>().SetSpriteUV(m_litUV);
                    }
                    else
                    {
                        GetComponent<Sprite>().SetSpriteUV(m_unlitUV);
                    }
                }
                m_lit = value;
            }
        }
    }
    
    public HexCircuitPuzzle ParentPuzzle
    {
        get;
        set;
    }
    
    public void OnInputDown(Vector2 position)
    {
        if (m_fixed)
        {
            return;
        }
        StartCoroutine(RotateAnimation());
    }
    
    public IEnumerator RotateAnimation()
    {
        int oldRotation = m_rotation;
        // The logical rotation changes at once; for example, 5 becomes 0, and the tween runs from
        // 300 to 0 degrees, which Slerp covers as a 60 degree step.
        m_rotation = (m_rotation + 1) % 6;
        float startTime = Time.time;
        float endTime = Time.time + m_rotationTime;
        AudioManager.PlaySFX(m_rotationSound);
        // Held while the tween plays and released after the power recheck.
        SkippableLockout.Add();
        while (Time.time < endTime)
        {
            transform.localRotation = Quaternion.Slerp(Quaternion.Euler(0, 0, oldRotation * 60), Quaternion.Euler(0, 0, m_rotation * 60), (Time.time - startTime) / (endTime - startTime));
            yield return 1;
        }
        // Snaps to the exact angle, since the last loop frame stops short of it.
        transform.localRotation = Quaternion.Euler(0, 0, m_rotation * 60);
        ParentPuzzle.CheckConnections();
        SkippableLockout.Subtract();
    }
    
    public void OnMetaStateChange()
    {
        // State 1 makes the piece clickable and conducting; other states make it ignore input and
        // break the flow; either way power is rechecked.
        if (GetComponent<MetaState>().State == 1) // wrecked
        {
            Layer.SetLayerRecursive(this.gameObject, Layer.DEFAULT);
            Broken = false;
        }
        else
        {
            Layer.SetLayerRecursive(this.gameObject, Layer.NON_INTERACTIVE);
            Broken = true;
        }
        ParentPuzzle.CheckConnections();
    }
    
    protected void Start()
    {
        if (!m_fixed)
        {
            // Random.Range with int arguments excludes the upper bound, so unfixed tiles start at
            // a rotation from 0 to 4.
            m_rotation = Random.Range(0, 5);
            transform.localRotation = Quaternion.Euler(0, 0, 60 * m_rotation);
        }
    }
}
