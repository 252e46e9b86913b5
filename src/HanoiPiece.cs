/*
 * A draggable disc: picking it up lifts it to m_carriedZ, and dropping it tries the nearest post,
 * falling back to its current post if that fails. MoveTo accepts a post that is empty or whose top
 * piece has an m_ordering no greater than this one's. It then updates both posts' stacks, snaps to
 * the post at the saved z, and asks the puzzle to check completion.
 */
using UnityEngine;

public class HanoiPiece : MonoBehaviour
{
    public const float m_carriedZ = -1200;
    
    public int m_ordering;
    
    public AudioClip m_placementSFX;
    public AudioClip m_pickupSFX;
    
    public HanoiPost m_currentPost;
    
    protected float m_oldZ;
    
    public HanoiPuzzle ParentPuzzle
    {
        get;
        set;
    }
    
    public bool MoveTo(HanoiPost post)
    {
        HanoiPiece topPiece = post.TopPiece();
        // For example, a piece with ordering 2 may go onto a top of 1 or 2, but not onto 3.
        if (!topPiece || topPiece.m_ordering <= m_ordering)
        {
            if (post != m_currentPost)
            {
                if (m_currentPost)
                {
                    m_currentPost.RemovePiece(this);
                }
                post.AddPiece(this);
                m_currentPost = post;
            }
            // Snaps even when the post is unchanged, which puts a rejected drop back in place.
            transform.position = new Vector3(post.transform.position.x, post.transform.position.y, m_oldZ);
            ParentPuzzle.CheckCompleted();
            return true;
        }
        return false;
    }
    
    protected void Start()
    {
        m_oldZ = transform.position.z;
    }
    
    protected void OnInputDown(Vector2 position)
    {
        AudioManager.PlaySFX(m_pickupSFX);
        m_oldZ = transform.position.z;
        transform.position = new Vector3(transform.position.x, transform.position.y, m_carriedZ);
    }
    
    protected void OnDragEnded()
    {
        AudioManager.PlaySFX(m_placementSFX);
        if (!MoveTo(ParentPuzzle.ClosestPost(this))) {
            MoveTo(m_currentPost);
        }
    }
}
