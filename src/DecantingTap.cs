/*
 * On release it plays its animation and sound, then fills the target to capacity when m_fill is
 * set and empties it otherwise.
 */
using UnityEngine;

public class DecantingTap : MonoBehaviour
{
	public bool m_fill;

	public DecantingWater m_target;

	public AudioClip m_sound;

	public void OnInputUp(Vector2 position)
	{
		base.animation.Play();
		if (this.m_fill)
		{
			this.m_target.Fill();
		}
		else
		{
			this.m_target.Empty();
		}
		
		AudioManager.PlaySFX(this.m_sound);
	}
}
