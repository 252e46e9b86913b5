/*
 * Models one jigsaw piece that the player adds from the inventory, drags around, and locks at its
 * goal point when it is released close enough. Z depth tracks the piece's state: locked pieces sit
 * at m_lockedPieceZ, loose pieces sit near m_loosePieceZ, and a grabbed piece jumps to
 * m_activePieceZ. Timestamp records the last placement or grab, and the parent puzzle's SortPieces
 * uses it to stack loose pieces. ParentPuzzle must be assigned before Placed is set to true,
 * because the setter calls SortPieces on it.
 */
using UnityEngine;

// Jigsaw Piece definition
public class JigsawPiece : MonoBehaviour {
    public JigsawPuzzle ParentPuzzle { get; set; }
    
    public InventoryItem m_item = null;
    public Vector2 m_goalPoint;
    
    protected bool m_placed = false;
    public bool Placed {
        get { return m_placed; }
        // Setting true puts the piece at the loose depth, makes it visible and interactive, and
        // re-sorts the stack. Setting false hides it and moves it to the non-interactive layer.
        set {
            m_placed = value;
            
            if(m_placed) {
                transform.position = new Vector3(transform.position.x,
                                                 transform.position.y,
                                                 m_loosePieceZ);
                Layer.SetLayerRecursive(gameObject, Layer.DEFAULT);
                renderer.enabled = true;
                Timestamp = Time.time;
                ParentPuzzle.SortPieces();
            } else {
                Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);
                renderer.enabled = false;
            }
        }
    }
    
    protected bool m_locked = false;
    public bool Locked {
        get { return m_locked; }
        set { 
            // Locking only moves the piece to the non-interactive layer. Setting false leaves the
            // layer as it is.
            if(value) Layer.SetLayerRecursive(gameObject, Layer.NON_INTERACTIVE);
            m_locked = value; 
        }
    }
    
    public float m_lockedPieceZ = -10.0f;
    public float m_loosePieceZ = -50.0f;
    public float m_activePieceZ = -100.0f;
    public float Timestamp { get; private set; }
    
    /// <summary>
    /// This is the largest distance from m_goalPoint, in world units, at which a release snaps the
    /// piece into place. For example, a piece released 20 units away locks, and one released 30
    /// units away does not.
    /// </summary>
    protected float m_threshold = 25.0f;
    
    public void OnInputDown(Vector2 position) {
        transform.position = new Vector3(transform.position.x,
                                         transform.position.y,
                                         m_activePieceZ);
        Timestamp = Time.time;
    }
    
    public void OnDragEnded() {
        if(!Locked) {
            CheckProximity();
        }
        
        ParentPuzzle.SortPieces();
    }
    
    [ContextMenu("Anchor Goal Here")]
    public void SetGoalAtCurrent() {
        m_goalPoint = new Vector2(transform.position.x, transform.position.y);
    }
    
    public void CheckProximity() {
        if((m_goalPoint - new Vector2(transform.position.x, transform.position.y)).magnitude < m_threshold) {
            AudioManager.PlaySFX(ParentPuzzle.m_correctPlacementSFX);
            Locked = true;
            MoveToGoalPoint();
            ParentPuzzle.CheckCompleted();
        }
    }
    
    public void MoveToGoalPoint() {
        transform.position = new Vector3(m_goalPoint.x,
                                         m_goalPoint.y,
                                         m_lockedPieceZ);
    }
}
