/*
 * A lever pulled by dragging. While dragging, it tilts toward the pointer within
 * ±m_angleThreshold, and pulling past that limit pours one container into the other and ends the
 * drag. When released, it rotates back to upright at m_resetSpeed degrees per second.
 */
using UnityEngine;

public class DecantingTransfer : MonoBehaviour
{
	public DecantingWater m_leftTarget;

	public DecantingWater m_rightTarget;

	public AudioClip m_sound;

	public float m_angleThreshold;

	public float m_resetSpeed;

	protected bool m_dragging;

	public void OnInputDown(Vector2 position)
	{
		this.m_dragging = true;
	}

	protected void Update()
	{
		if (this.m_dragging)
		{
			if (!HybridInput.Dragging)
			{
				this.m_dragging = false;
				return;
			}
			Vector2 offset = default(Vector2);
			offset.x = HybridInput.LastInputPosition.x - base.transform.position.x;
			offset.y = HybridInput.LastInputPosition.y - base.transform.position.y;
			// Subtracting 90 makes a pointer straight above the pivot read as 0 degrees. A pointer
			// to the right gives -90, which is below -threshold, so the left container pours into
			// the right.
			float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg - 90f;
			base.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Clamp(angle, -this.m_angleThreshold, this.m_angleThreshold));
			if (angle > this.m_angleThreshold)
			{
				this.m_dragging = false;
				this.m_rightTarget.TransferTo(this.m_leftTarget);
				AudioManager.PlaySFX(this.m_sound);
			}
			if (angle < -this.m_angleThreshold)
			{
				this.m_dragging = false;
				this.m_leftTarget.TransferTo(this.m_rightTarget);
				AudioManager.PlaySFX(this.m_sound);
			}
		}
		else
		{
			base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.identity, Time.deltaTime * this.m_resetSpeed);
		}
	}
}
