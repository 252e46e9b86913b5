/*
 * One slot in a row of pegs, holding OFF, RED or BLUE with a matching sprite. Tapping a lit peg
 * moves it into the empty slot one or two places ahead in its colour's direction by swapping
 * states with that slot. It then asks the puzzle to check whether every peg matches its goal.
 */
using UnityEngine;

public class PegSkipPeg : MonoBehaviour {
	public int m_index;
	public SpriteUV m_offSprite;
	public SpriteUV m_redSprite;
	public SpriteUV m_blueSprite;
	public PegState m_goalState;

	public AudioClip m_redSfx;
	public AudioClip m_blueSfx;
	
	protected PegState m_state;
	
	public PegState State {
		get { return m_state; }
		set {
			m_state = value;
			// OFF uses the transparent material, and the lit colours use the additive one.
			if( m_state == PegState.OFF )
				GetComponent<Sprite>().SetSpriteUV(m_offSprite, SpriteMaterial.Transparent);
			else if( m_state == PegState.RED )
				GetComponent<Sprite>().SetSpriteUV(m_redSprite, SpriteMaterial.Additive);
			else
				GetComponent<Sprite>().SetSpriteUV(m_blueSprite, SpriteMaterial.Additive);
		}
	}
	public PegSkipPuzzle ParentPuzzle { get; set; }
	
	protected void OnInputUp(Vector2 pos) {
		if(m_state == PegState.OFF) return;
		// Red pegs move toward lower indices and blue toward higher ones.
		int direction = m_state == PegState.RED ? -1 : 1;
		int dst1 = m_index + direction;
		int dst2 = m_index + 2 * direction;
		// The adjacent slot is tried first; the slot two away is a jump over one peg.
		if(ParentPuzzle.IsOnBoard(dst1) && ParentPuzzle.PegAt(dst1).State == PegState.OFF) {
			SwapWith(ParentPuzzle.PegAt(dst1));
		}
		else if(ParentPuzzle.IsOnBoard(dst2) && ParentPuzzle.PegAt(dst2).State == PegState.OFF) {
			SwapWith(ParentPuzzle.PegAt(dst2));
		}
	}
	
	protected void SwapWith(PegSkipPeg other) {
		if(m_state == PegState.BLUE) {
			AudioManager.PlaySFX(m_blueSfx);
		}
		if(m_state == PegState.RED) {
			AudioManager.PlaySFX(m_redSfx);
		}
		// States are swapped rather than objects, so each peg stays at its index and only the
		// colour moves.
		PegState temp = m_state;
		State = other.State;
		other.State = temp;
		ParentPuzzle.CheckCompleted();
	}
}
