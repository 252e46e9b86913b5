/*
 * Represents one grid piece that can emit, reflect and be hit by lasers, and that turns 90 degrees
 * when tapped. Direction lists are authored in the piece's local frame: m_emission gives the
 * directions it fires, and each m_reflect list gives the outgoing directions for a beam travelling
 * that way in local terms. LocalDirectionToWorld and WorldDirectionToLocal convert between frames
 * using the current z rotation. m_currentlyEmitting holds the world directions already fired,
 * IsHit swaps the sprite, and Fly animates the setup and cleanup flights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserGridPiece : MonoBehaviour {
    public bool m_isTarget;
    public int m_gridX;
    public int m_gridY;
    
    public LaserGridDirection[] m_emission;
    public LaserGridDirection[] m_reflectNorth;
    public LaserGridDirection[] m_reflectSouth;
    public LaserGridDirection[] m_reflectEast;
    public LaserGridDirection[] m_reflectWest;
    
    
    
    
    public SpriteUV m_spriteUVWhenHit;
    
    protected List<LaserGridDirection> m_currentlyEmitting = null;
    
    protected bool m_isHit = false;
    /// <summary>
    /// When a hit sprite is assigned, setting this fades the sprite over 0.1 seconds to the hit
    /// look or back to the default captured in Awake. The fade runs on every set, even when the
    /// value is unchanged.
    /// </summary>
    public bool IsHit {
        get { return m_isHit; }
        set { 
            m_isHit = value;
            if(m_isHit && m_spriteUVWhenHit != null) {
                GetComponent<Sprite>().FadeToSpriteUV(m_spriteUVWhenHit, 0.1f);
            }
            if(!m_isHit && m_spriteUVWhenHit != null) {
                GetComponent<Sprite>().FadeToSpriteUV(m_defaultSpriteUV, 0.1f);
            }
        }
    }
    
    protected SpriteUV m_defaultSpriteUV;
    
    /// <summary>
    /// Slerps through a 90-degree turn over about 0.2 seconds. It waits for each physics step but
    /// advances by frame delta time. At the end it snaps the rotation to the nearest multiple of
    /// 90.
    /// </summary>
    public IEnumerator Rotate() {
        float rotateTime = 0.2f;
        
        float t = 0.0f;
        Quaternion startRotation = transform.localRotation;
        Quaternion endRotation = transform.localRotation * Quaternion.Euler(0.0f, 0.0f, 90.0f);
        while(t < 1.0f) {
            transform.localRotation = Quaternion.Slerp(startRotation, endRotation, t);
            yield return new WaitForFixedUpdate();
            t += Time.deltaTime / rotateTime;
        }
        
        transform.localRotation = endRotation;
        
        // The octant is a 45-degree sector, and sectors pair up around each multiple of 90. For
        // example, 89.98 is octant 1 and snaps to 90, and 316 is octant 7 and snaps to 0.
        int octant = Mathf.FloorToInt(Mathfx.NormalizeAngle360(transform.localRotation.eulerAngles.z) / 45.0f) % 8;
        
        if(octant == 0 || octant == 7) {
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        } else if(octant == 1 || octant == 2) {
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
        } else if (octant == 3 || octant == 4) {
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
        } else if(octant == 5 || octant == 6) {
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 270.0f);
        }
    }
    
    /// <summary>
    /// A null list means nothing has been marked as emitting since the piece was created.
    /// </summary>
    public bool IsEmitting(LaserGridDirection dir) {
        if(m_currentlyEmitting == null) {
            return false;
        }
        return m_currentlyEmitting.Contains(dir);
    }
    
    public void SetEmitting(LaserGridDirection dir) {
        if(m_currentlyEmitting == null) {
            m_currentlyEmitting = new List<LaserGridDirection>();
        }
        
        if(!m_currentlyEmitting.Contains(dir)) {
            m_currentlyEmitting.Add(dir);
        }
    }
    
    public void ClearEmitting() {
        if(m_currentlyEmitting != null) {
            m_currentlyEmitting.Clear();
        }
    }
    
    /// <summary>
    /// Uses the same octant rounding as Rotate, so an angle near a multiple of 90 counts as that
    /// multiple. At 90 degrees, local North maps to world West, East to North, South to East and
    /// West to South. At 180 degrees each direction reverses, and 270 is the inverse of the
    /// 90-degree mapping.
    /// </summary>
    public LaserGridDirection LocalDirectionToWorld(LaserGridDirection dir) {
        int octant = Mathf.FloorToInt(Mathfx.NormalizeAngle360(transform.localRotation.eulerAngles.z) / 45.0f) % 8;
        
        if(octant == 0 || octant == 7) {
            return dir;
        } else if(octant == 1 || octant == 2) {
            if(dir == LaserGridDirection.North) {
                return LaserGridDirection.West;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.North;
            }
            if(dir == LaserGridDirection.South) {
                return LaserGridDirection.East;
            }
            return LaserGridDirection.South;
        } else if(octant == 3 || octant == 4) {
            if(dir == LaserGridDirection.North) {
                return LaserGridDirection.South;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.West;
            }
            if(dir == LaserGridDirection.South) {
                return LaserGridDirection.North;
            }
            return LaserGridDirection.East;
        } else {
            if(dir == LaserGridDirection.North) {
                return LaserGridDirection.East;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.South;
            }
            if(dir == LaserGridDirection.South) {
                return LaserGridDirection.West;
            }
            return LaserGridDirection.North;
        }
    }
    
    /// <summary>
    /// Inverts LocalDirectionToWorld for each rotation. For example, at 90 degrees world West is
    /// local North, so a beam travelling west selects m_reflectNorth.
    /// </summary>
    public LaserGridDirection WorldDirectionToLocal(LaserGridDirection dir) {
        int octant = Mathf.FloorToInt(Mathfx.NormalizeAngle360(transform.localRotation.eulerAngles.z) / 45.0f) % 8;
        
        if(octant == 0 || octant == 7) {
            return dir;
        } else if(octant == 1 || octant == 2) {
            if(dir == LaserGridDirection.West) {
                return LaserGridDirection.North;
            }
            if(dir == LaserGridDirection.North) {
                return LaserGridDirection.East;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.South;
            }
            return LaserGridDirection.West;
        } else if(octant == 3 || octant == 4) {
            if(dir == LaserGridDirection.South) {
                return LaserGridDirection.North;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.West;
            }
            if(dir == LaserGridDirection.North) {
                return LaserGridDirection.South;
            }
            return LaserGridDirection.East;
        } else {
            if(dir == LaserGridDirection.West) {
                return LaserGridDirection.South;
            }
            if(dir == LaserGridDirection.East) {
                return LaserGridDirection.North;
            }
            if(dir == LaserGridDirection.South) {
                return LaserGridDirection.East;
            }
            return LaserGridDirection.West;
        }
    }
    
    /// <summary>
    /// After the delay, flies the piece along Mathfx.Swing to destination over duration seconds,
    /// adding spin degrees of rotation. Scale goes from 0.3 towards 1, or from 1 down towards 0.3
    /// when fading out. With fadeInOnStart the sprite is blank during the delay and then fades back
    /// to the sprite it had at the start. With fadeOutOnArrival it ends by fading to no sprite and
    /// keeps its shrunken scale.
    /// </summary>
    public IEnumerator Fly(Vector3 destination, float spin, float duration, float delay, bool fadeInOnStart, bool fadeOutOnArrival) {
        Sprite sprite = GetComponent<Sprite>();
        SpriteUV startSprite = sprite.m_spriteUV;
        
        if(fadeInOnStart) {
            sprite.FadeToSpriteUV(null, 0.0f);
        }
        
        yield return new WaitForSeconds(delay);
        
        
        
        if(fadeInOnStart) {
            sprite.FadeToSpriteUV(startSprite, 0.05f);
        }
        
        Vector2 startPosition = new Vector2(transform.position.x, transform.position.y);
        float startTime = Time.time;
        float startSpin = transform.rotation.eulerAngles.z;
        float startScale = 0.3f;
        while(startTime + duration > Time.time) {
            float t = (Time.time - startTime) / duration;
            Vector2 bezier = Mathfx.Swing(startPosition, new Vector2(destination.x, destination.y), 1.0f, t);
            transform.position = new Vector3(bezier.x, bezier.y, transform.position.z);
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, startSpin + spin * t);
            
            if(fadeOutOnArrival) {
                t = 1.0f - t;
            }
            transform.localScale = Vector3.one * (startScale + t*0.7f);
            
            yield return null;
        }
        
        // The loop exits before t reaches 1, so the exact final position and rotation are set
        // here.
        transform.position = destination;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, startSpin + spin);
        if(!fadeOutOnArrival) {
            transform.localScale = Vector3.one;
        }
        
        if(fadeOutOnArrival) {
            yield return sprite.FadeToSpriteUV(null, 0.05f);
        }
    }
    
    protected void Awake() {
        m_defaultSpriteUV = GetComponent<Sprite>().m_spriteUV;
    }
    
    /// <summary>
    /// Requires the parent to carry the LaserGridLevel.
    /// </summary>
    protected void OnInputDown(Vector2 position) {
        transform.parent.GetComponent<LaserGridLevel>().OnPieceSelected(this);
    }
}
