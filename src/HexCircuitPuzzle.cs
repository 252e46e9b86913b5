/*
 * Powers a grid of rotatable hex pieces from source pieces and completes when every goal piece is
 * lit. CheckConnections clears Processed, floods outward from each source through Light, and
 * unlights every piece the flood did not reach; pieces call it after each rotation or meta-state
 * change. Repair items are recorded per slot in state. The puzzle is active only in meta state 1,
 * and it disables itself at start if m_stateVar is already set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HexCircuitPuzzle : Empress1Puzzle
{
    public float m_gridSpacing = 56;
    
    public HexCircuitPuzzlePiece[] m_pieces;
    
    public ActionQueue m_aqOnComplete;
    
    public string m_stateVar;
    
    public InventoryItem m_repairItem;
    public AudioClip m_fixSFX;
    
    public void CheckConnections()
    {
        foreach (HexCircuitPuzzlePiece p in m_pieces)
        {
            // Cleared first, so every recheck floods from scratch.
            p.Processed = false;
        }
        foreach (HexCircuitPuzzlePiece p in m_pieces)
        {
            if (p.m_isSource)
            {
                Light(p);
            }
        }
        // Only unreached pieces are switched off; reached ones were already set lit, and Lit
        // reacts only to real changes.
        foreach (HexCircuitPuzzlePiece p in m_pieces)
        {
            if (!p.Processed)
            {
                p.Lit = false;
            }
        }
        CheckCompleted();
    }
    
    public void CheckCompleted()
    {
        // Non-goal pieces pass automatically, so only goal pieces decide completion.
        if (System.Array.TrueForAll(m_pieces, delegate (HexCircuitPuzzlePiece p) { return !p.m_isGoal || p.Lit; }))
        {
            StartCoroutine(OnCompleted());
        }
    }
    
    public bool ItemUsedOnPuzzle(InventoryItem item, int slot)
    {
        // Each slot has its own key made by appending the slot number, for example
        // "gdsouth_15_fixed2" for slot 2; a second use on the same slot returns false.
        if (item == m_repairItem && !StateManager.GetBool("gdsouth_15_fixed" + slot))
        {
            StateManager.Set("gdsouth_15_fixed" + slot, true);
            AudioManager.PlaySFX(m_fixSFX);
            return true;
        }
        return false;
    }
    
    public void OnMetaStateChange()
    {
        int state = GetComponent<MetaState>().State;
        if (state == 1) // wrecked.
        {
            Active = true;
        }
        else
        {
            Active = false;
        }
    }
    
    public List<InventoryItem> DesiredItems() {
        List<InventoryItem> l = new List<InventoryItem>();
        l.Add(m_repairItem);
        return l;
    }
    
    protected override IEnumerator OnCompleted()
    {
        // Base completion first, then the critical queue; three seconds later the whole puzzle
        // object is disabled.
        yield return StartCoroutine(base.OnCompleted());
        m_aqOnComplete.MakeCritical();
        m_aqOnComplete.StartActionQueue();
        
        yield return new WaitForSeconds(3);
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Done in Awake, ahead of every Start, so no piece reaches the puzzle through a null
    /// ParentPuzzle during startup.
    /// </summary>
    protected void Awake()
    {
        foreach (HexCircuitPuzzlePiece p in m_pieces)
        {
            p.ParentPuzzle = this;
        }
    }    
    
    protected void Start()
    {
        if (StateManager.GetBool(m_stateVar))
        {
            gameObject.SetActiveRecursively(false);
        }
        else
        {
            CheckConnections();
        }
    }
    
    /// <summary>
    /// Depth-first flood: a neighbour conducts only if it is unprocessed, not broken, and links
    /// back to this piece, so both sides of a join have to face each other. The piece passed in is
    /// lit without any Broken check.
    /// </summary>
    protected void Light(HexCircuitPuzzlePiece piece)
    {
        piece.Lit = true;
        piece.Processed = true;
        foreach (HexCircuitPuzzlePiece other in GetNeighbours(piece))
        {
            // Processed check avoids backreferencing and needless checks.
            if (!other.Processed && !other.Broken && GetNeighbours(other).Contains(piece))
            {
                Light(other);
            }
        }
    }
    
    /// <summary>
    /// Lists the pieces the connected sides point at after rotation. Side i turned by m_rotation
    /// faces direction (i + m_rotation) % 6; for example, side 5 at rotation 2 faces direction 1,
    /// the cell at gridY + 1. Directions 0 to 5 cover the six axial hex neighbours in turn. Empty
    /// cells are skipped.
    /// </summary>
    protected List<HexCircuitPuzzlePiece> GetNeighbours(HexCircuitPuzzlePiece piece)
    {
        List<HexCircuitPuzzlePiece> neighbours = new List<HexCircuitPuzzlePiece>();
        for (int i = 0; i < 6; i++)
        {
            if (piece.m_connections[i])
            {
                int actualTo = (i + piece.m_rotation) % 6;
                HexCircuitPuzzlePiece foundPiece;
                if (actualTo == 0)
                {
                    foundPiece = GetPieceAt(piece.m_gridX + 1, piece.m_gridY);
                }
                else if (actualTo == 1)
                {
                    foundPiece = GetPieceAt(piece.m_gridX, piece.m_gridY + 1);
                }
                else if (actualTo == 2)
                {
                    foundPiece = GetPieceAt(piece.m_gridX - 1, piece.m_gridY + 1);
                }
                else if (actualTo == 3)
                {
                    foundPiece = GetPieceAt(piece.m_gridX - 1, piece.m_gridY);
                }
                else if (actualTo == 4)
                {
                    foundPiece = GetPieceAt(piece.m_gridX, piece.m_gridY - 1);
                }
                else
                {
                    foundPiece = GetPieceAt(piece.m_gridX + 1, piece.m_gridY - 1);
                }
                if (foundPiece != null)
                {
                    neighbours.Add(foundPiece);
                }
            }
        }
        return neighbours;
    }
    
    /// <summary>
    /// Linear search; returns null when no piece has those coordinates.
    /// </summary>
    protected HexCircuitPuzzlePiece GetPieceAt(int gridX, int gridY)
    {
        return System.Array.Find(m_pieces, delegate (HexCircuitPuzzlePiece p) { return p.m_gridX == gridX && p.m_gridY == gridY; });
    }
}
