/*
 * Keeps the stack of pieces on one post, with the last list entry as the top. Only the top piece
 * stays clickable: adding a piece moves the old top to the ignore layer, and removing one returns
 * the new top to the default layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class HanoiPost : MonoBehaviour
{
    public bool m_isGoalPost;
    
    public List<HanoiPiece> m_stack = new List<HanoiPiece>();
    
    public HanoiPiece TopPiece()
    {
        if (m_stack.Count == 0)
        {
            return null;
        }
        return m_stack[m_stack.Count - 1];
    }
    
    public void AddPiece(HanoiPiece p)
    {
        if (TopPiece())
        {
            Layer.SetLayerRecursive(TopPiece().gameObject, Layer.GetIgnore(TopPiece().gameObject));
        }
        m_stack.Add(p);
    }
    
    public void RemovePiece(HanoiPiece p)
    {
        m_stack.Remove(p);
        if (TopPiece())
        {
            Layer.SetLayerRecursive(TopPiece().gameObject, Layer.GetDefault(TopPiece().gameObject));
        }
    }
}
