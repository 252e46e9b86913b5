/*
 * Holds one laser grid level whose child LaserGridPiece objects sit on an m_cellsX by m_cellsY
 * grid. FireLaser traces beams from each piece's emission directions, reflects them through the
 * pieces they hit, and spawns a LaserGridLaser for each segment. The level becomes Completed once
 * every target piece is hit after a fire. Selecting a piece clears all beams, rotates the piece
 * and fires again, while ArrangePieces snaps children to cell centres and records their grid
 * coordinates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class LaserGridLevel : MonoBehaviour {
    
    public int m_cellsX;
    public int m_cellsY;
    public float m_cellSize;
    public Transform m_oppositeCorner;
    public LaserGridLaser m_laserPrefab;
    
    protected LaserGridPiece[] m_pieces = null;
    protected List<LaserGridLaser> m_lasers = null;
    
    public bool Completed { get; private set; }
    
    /// <summary>
    /// The array is cached on first use, so children added or removed afterwards are not seen.
    /// </summary>
    public LaserGridPiece[] Pieces {
        get {
            if(m_pieces == null) {
                m_pieces = GetComponentsInChildren<LaserGridPiece>();
            }
            return m_pieces;
        }
    }
    
    public void OnPieceSelected(LaserGridPiece piece) {
        LaserGrid.PlayRotateSound();
        StartCoroutine(RotatePiece(piece));
    }
    
    public IEnumerator RotatePiece(LaserGridPiece piece) {
        SkippableLockout.Add();
        ClearLaser();
        yield return StartCoroutine(piece.Rotate());
        FireLaser();
        SkippableLockout.Subtract();
    }
    
    public void ClearLaser() {
        foreach(LaserGridLaser l in m_lasers) {
            Destroy(l.gameObject);
        }
        m_lasers.Clear();
        
        foreach(LaserGridPiece p in Pieces) {
            p.ClearEmitting();
            p.IsHit = false;
        }
    }
    
    public void FireLaser() {
        foreach(LaserGridPiece p in Pieces) {
            foreach(LaserGridDirection d in p.m_emission) {
                SpawnLaser(p, p.LocalDirectionToWorld(d));
            }
        }
        
        // With no target pieces, the level counts as completed on the first fire. Completed is
        // never reset to false.
        if(!Array.Exists(Pieces, p => p.m_isTarget && !p.IsHit)) {
            Completed = true;
        }
    }
    
    /// <summary>
    /// Moves each piece to source and flies it back to its own position, with starts staggered by
    /// 0.15 seconds per index. Only the last piece's flight is awaited; all flights last one
    /// second, and that piece has the longest delay. The method needs at least one piece.
    /// </summary>
    public IEnumerator AnimatedSetup(Vector3 source) {
        for(int i = 0; i < Pieces.Length - 1; i++) {
            Vector3 destination = Pieces[i].transform.position;
            Pieces[i].transform.position = source;
            StartCoroutine(Pieces[i].Fly(destination, 720.0f, 1.0f, i * 0.15f, true, false));
        }
        int final = Pieces.Length - 1;
        Vector3 finalDestination = Pieces[final].transform.position;
        Pieces[final].transform.position = source;
        yield return StartCoroutine(Pieces[final].Fly(finalDestination, 720.0f, 1.0f, final * 0.15f, true, false));
    }
    
    /// <summary>
    /// Uses the same stagger as AnimatedSetup, but flies every piece to destination and fades it
    /// out on arrival.
    /// </summary>
    public IEnumerator AnimatedCleanup(Vector3 destination) {
        for(int i = 0; i < Pieces.Length - 1; i++) {
            StartCoroutine(Pieces[i].Fly(destination, 720.0f, 1.0f, i * 0.15f, false, true));
        }
        int final = Pieces.Length - 1;
        yield return StartCoroutine(Pieces[final].Fly(destination, 720.0f, 1.0f, final * 0.15f, false, true));
    }
    
    protected void Awake() {
        m_lasers = new List<LaserGridLaser>();
    }
    
    /// <summary>
    /// Marks the emitter as emitting in dir, then walks cell by cell in that direction until it
    /// reaches a piece or leaves the grid. On a hit, the beam spans the two pieces. The hit piece's
    /// reflection list is chosen by the travel direction converted into that piece's local frame,
    /// and it spawns further beams. Each recursive call first needs a direction the piece is not
    /// already emitting, so reflections stop once the piece emits in every direction they lead to.
    /// </summary>
    protected void SpawnLaser(LaserGridPiece emitter, LaserGridDirection dir) {
        emitter.SetEmitting(dir);
        
        LaserGridLaser l = Instantiate(m_laserPrefab, Vector3.zero, Quaternion.identity) as LaserGridLaser;
        m_lasers.Add(l);
        
        int checkX = emitter.m_gridX;
        int checkY = emitter.m_gridY;
        
        LaserGridPiece intersection = null;
        // The first step happens before any lookup, so the emitter never finds itself. For
        // example, going East from x=3 on a 4-wide grid, checkX becomes 4, no piece is found
        // there, and the loop ends with checkX still at 4.
        while(intersection == null && IsOnGrid(checkX, checkY)) {
            switch(dir) {
            case LaserGridDirection.North:
                checkY++;
                break;
                
            case LaserGridDirection.South:
                checkY--;
                break;
                
            case LaserGridDirection.East:
                checkX++;
                break;
                
            case LaserGridDirection.West:
                checkX--;
                break;
            }
            
            intersection = Array.Find(Pieces, p => p.m_gridX == checkX && p.m_gridY == checkY);
        }
        
        if(intersection != null) {
            intersection.IsHit = true;
            l.Span(emitter.transform.position, intersection.transform.position);
            LaserGridDirection intersectionReflectorDir = intersection.WorldDirectionToLocal(dir);
            LaserGridDirection[] reflectDirs = null;
            if(intersectionReflectorDir == LaserGridDirection.North) {
                reflectDirs = intersection.m_reflectNorth;
            } else if(intersectionReflectorDir == LaserGridDirection.South) {
                reflectDirs = intersection.m_reflectSouth;
            } else if(intersectionReflectorDir == LaserGridDirection.East) {
                reflectDirs = intersection.m_reflectEast;
            } else {
                reflectDirs = intersection.m_reflectWest;
            }
            
            foreach(LaserGridDirection d in reflectDirs) {
                if(!intersection.IsEmitting(intersection.LocalDirectionToWorld(d))) {
                    SpawnLaser(intersection, intersection.LocalDirectionToWorld(d));
                }
            }
        } else {
            // A beam that leaves the grid is drawn to the centre of the first cell outside the
            // grid, converted from level-local to world space.
            l.Span(emitter.transform.position, transform.TransformPoint(new Vector3((checkX+0.5f)*m_cellSize, (checkY+0.5f)*m_cellSize, 0.0f)));
        }
    }
    
    protected bool IsOnGrid(int x, int y) {
        return x >= 0 && x < m_cellsX && y >= 0 && y < m_cellsY;
    }
    
    [ContextMenu("Arrange Pieces")]
    protected void ArrangePieces() {
        // Cell size is the opposite corner's local x divided by m_cellsX, and the same size is
        // used for y. For example, an x of 400 with 8 cells gives 50. Each piece is floored into
        // the cell that contains it and re-centred there, keeping its z.
        m_cellSize = m_oppositeCorner.transform.localPosition.x / m_cellsX;
        
        foreach(LaserGridPiece p in GetComponentsInChildren<LaserGridPiece>()) {
            Vector3 pos = p.transform.localPosition;
            
            int gridX = Mathf.FloorToInt(pos.x / m_cellSize);
            int gridY = Mathf.FloorToInt(pos.y / m_cellSize);
            p.m_gridX = gridX;
            p.m_gridY = gridY;
            
            p.transform.localPosition = new Vector3((gridX + 0.5f) * m_cellSize, (gridY + 0.5f) * m_cellSize, pos.z);
        }
    }
}
