using UnityEngine;
using System.Collections.Generic;

public class EyeCatcher : ItemUser {
	public InventoryItem m_eyeLeft;					// item used to enable the first eye
	public InventoryItem m_eyeRight;				// item used to enable the second eye
	public ActionQueue m_leftEyePlaced;				// action queue to run when the first eye is enabled
	public ActionQueue m_rightEyePlaced;			// action queue to run when the second eye is enabled
			
	/// <summary>
	/// Both eyes may be placed in either order; each runs its own queue, made critical first.
	/// </summary>
	public override ItemUsage TryUsing( InventoryItem item ) {
		if (item == m_eyeLeft) {	
			m_leftEyePlaced.MakeCritical();
			m_leftEyePlaced.StartActionQueue();
			return ItemUsage.Accepted;
		} else if ( item == m_eyeRight ) {
			m_rightEyePlaced.MakeCritical();
			m_rightEyePlaced.StartActionQueue();
			return ItemUsage.Accepted;
		}
		
		return ItemUsage.WrongItem;
	}

	/// <summary>
	/// Offers both eyes every time, even one already placed.
	/// </summary>
	public override List<InventoryItem> DesiredItems() {
		List<InventoryItem> ret = new List<InventoryItem>();
		ret.Add( m_eyeLeft );
		ret.Add( m_eyeRight );

		return ret;
	}
}
