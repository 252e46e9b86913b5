/*
 * Coordinates a set of jigsaw pieces. When an inventory item is used on the puzzle, its matching
 * piece appears at the last input position, and the puzzle completes once every piece is locked at
 * its goal. Progress is saved through StateManager under keys built from m_stateVarBase.
 * _PiecePlaced is indexed by the piece's position among pieces that have an item, and _PieceLocked
 * is indexed by its array position. Start reads the same keys back to restore the pieces, and
 * Active becomes true only when every piece is placed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(JigsawPuzzleItemCatcher))]
public class JigsawPuzzle : Puzzle {
    
    public JigsawPiece[] m_pieces = null;
    
    public string m_stateVarBase;
    
    public AudioClip m_correctPlacementSFX;
    
    public void CheckActive() {
        if(Array.Exists(m_pieces, p => !p.Placed)) {
            return;
        }
        
        Active = true;
    }
    
    /// <summary>
    /// placedCount counts the earlier pieces that have an item, so it produces the same index Start
    /// uses when it reads _PiecePlaced back. Pieces with no item skip the increment. For example,
    /// with items on pieces 0 and 2 and none on 1, piece 2 saves under _PiecePlaced1.
    /// </summary>
    public bool ItemUsedOnPuzzle(InventoryItem item) {
        
        int placedCount = 0;
        
        for(int i = 0; i < m_pieces.Length; i++) {
            if(m_pieces[i].m_item == null) { 
                continue;
            }
            
            if(m_pieces[i].m_item == item && !m_pieces[i].Placed) {
                m_pieces[i].Placed = true;
                m_pieces[i].transform.position = new Vector3(HybridInput.LastInputPosition.x,
                                                             HybridInput.LastInputPosition.y,
                                                             m_pieces[i].transform.position.z);
                StateManager.Set(m_stateVarBase + "_PiecePlaced" + placedCount, true);
                CheckActive();
                // Proximity is checked at the drop point, so an item dropped close enough to its
                // goal locks immediately.
                m_pieces[i].CheckProximity();
                return true;
            }
            
            placedCount++;
        }
        
        return false;
    }
    
    public void CheckCompleted() {
        for(int i = 0; i < m_pieces.Length; i++) {
            if(m_pieces[i].Locked) {
                StateManager.Set(m_stateVarBase + "_PieceLocked" + i, true);
            }
        }
        
        if(Array.TrueForAll(m_pieces, p => p.Locked)) {
            StartCoroutine(OnCompleted());
        }
    }
    
    /// <summary>
    /// Sorts a copy by Timestamp in ascending order, leaving m_pieces in its authored order. Each
    /// placed, unlocked piece then gets a Z of m_loosePieceZ minus its sorted index, so the most
    /// recently touched piece has the most negative Z. For example, with the default of -50, the
    /// third piece in order gets -52.
    /// </summary>
    public void SortPieces() {
        JigsawPiece[] sorted = new JigsawPiece[m_pieces.Length];
        Array.Copy(m_pieces, sorted, m_pieces.Length);
        
        Array.Sort(sorted, delegate (JigsawPiece x, JigsawPiece y) {
            if (x.Timestamp > y.Timestamp) {
                return 1;
            } else if (x.Timestamp < y.Timestamp) {
                return -1;
            } else {
                return 0;
            }
        });
        
        for(int i = 0; i < sorted.Length; i++) {
            JigsawPiece p = sorted[i];
            if(p.Placed && !p.Locked) {
                p.transform.position = new Vector3(p.transform.position.x,
                                                   p.transform.position.y,
                                                   p.m_loosePieceZ - i);
            }
        }
    }
    
    public List<InventoryItem> DesiredItems() {
        List<InventoryItem> ret = new List<InventoryItem>();
        foreach(JigsawPiece p in m_pieces) {
            ret.Add(p.m_item);
        }
        return ret;
    }

    /// <summary>
    /// Every piece snaps to its goal and is saved as locked before the base skip runs, but Locked
    /// itself is not set on the pieces here.
    /// </summary>
    public override void Skip() {
        for(int i = 0; i < m_pieces.Length; i++) {
            m_pieces[i].MoveToGoalPoint();
            StateManager.Set(m_stateVarBase + "_PieceLocked" + i, true);
        }
        
        base.Skip();
        
    }
    
    protected void Start() {
        
        int placedCount = 0;
        for(int i = 0; i < m_pieces.Length; i++) {
            
            m_pieces[i].ParentPuzzle = this;
            
            if(m_pieces[i].m_item == null) {
                m_pieces[i].Placed = true;
            } else {
                m_pieces[i].Placed = StateManager.GetBool(m_stateVarBase + "_PiecePlaced" + placedCount);
                placedCount++;
            }
            
            if(StateManager.GetBool(m_stateVarBase + "_PieceLocked" + i)) {
                m_pieces[i].MoveToGoalPoint();
                m_pieces[i].Locked = true;
            }
        }
        
        CheckActive();
    }
}
