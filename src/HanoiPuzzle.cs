using UnityEngine;
using System.Collections;

/// <summary>
/// Owns the pieces and posts, stacks every piece on the start post, and completes when every
/// piece's current post is a goal post. Pieces report drops through ClosestPost and CheckCompleted.
/// The puzzle turns active when its zoom-up finishes opening.
/// </summary>
public class HanoiPuzzle : Empress1Puzzle
{
    public HanoiPiece[] m_pieces;
    
    public HanoiPost[] m_posts;
    
    public HanoiPost m_startPost;
    
    public ActionQueue m_actionQueue;
    
    public void CheckCompleted()
    {
        if (System.Array.TrueForAll(m_pieces, delegate (HanoiPiece piece) { return piece.m_currentPost.m_isGoalPost; }))
        {
            StartCoroutine(OnCompleted());
        }
    }
    
    public HanoiPost ClosestPost(HanoiPiece p)
    {
        // Sorts m_posts in place by distance to the piece and returns the nearest, so the array
        // order changes with each call.
        System.Array.Sort(m_posts, delegate (HanoiPost a, HanoiPost b) { 
            return Vector3.Distance(p.transform.position, a.transform.position).CompareTo(Vector3.Distance(p.transform.position, b.transform.position)); });
        return m_posts[0];
    }
    
    protected override IEnumerator OnCompleted()
    {
        yield return StartCoroutine(base.OnCompleted());
        m_actionQueue.MakeCritical();
        m_actionQueue.StartActionQueue();
        yield break;
    }
    
    protected void Start()
    {
        // Sorted by ordering so the start stack is legal: the lowest ordering goes first, and each
        // later piece is at least as large.
        System.Array.Sort(m_pieces, delegate (HanoiPiece a, HanoiPiece b) { return a.m_ordering.CompareTo(b.m_ordering); });

        foreach (HanoiPiece p in m_pieces)
        {
            // Assigned before MoveTo, which calls ParentPuzzle.CheckCompleted.
            p.ParentPuzzle = this;
            p.MoveTo(m_startPost);
        }
    }
    
    protected void OnZoomupFinishedOpening()
    {
        Active = true;
    }
}
