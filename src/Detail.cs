/*
 * A draggable piece that locks onto its goal when dropped close enough, and otherwise flies back
 * to its rest point. FlyToPoint moves the object along a smooth-stepped path while it is on the
 * ignore layer, then restores the default layer. Locking moves the piece to a fixed depth and asks
 * DetailPlacementScene whether every piece is now placed. SetAsPlaced runs the same lock-in from
 * the rest point for automatic placement.
 */
using UnityEngine;
using System.Collections;

public class Detail : MonoBehaviour {
	public Vector2 m_goalPoint;
	public Vector2 m_restPoint;
	public GameObject m_effectPrefab;

	protected bool m_locked = false;
	protected float m_lockedZ = -10.0f;
	/// <summary>
	/// Drop distance in world units: a drop 20 units from the goal locks the piece, while one 30
	/// units away does not.
	/// </summary>
	protected float m_threshold = 24.0f;
	protected float m_flyTime = 0.3f;

	public bool Locked
	{
		get { return m_locked; }
		private set 
		{ 
			if(value)
			{
				Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
				transform.position = new Vector3(transform.position.x, transform.position.y, m_lockedZ);
			}

			m_locked = value; 
		}
	}

	public void SetAsPlaced()
	{
		StartCoroutine(_SetAsPlaced());
	}

	private IEnumerator _SetAsPlaced()
	{
		yield return StartCoroutine(FlyToPoint(m_restPoint));

		yield return StartCoroutine(LockInEffect());

		Locked = true;
		DetailPlacementScene.CheckCompleted();
	}

	protected void OnInputDown()
	{
		renderer.material.color = Color.white * 0.5f;
	}

	public void OnDragEnded()
	{
		renderer.material.color = Color.white * 0.5f;
		
		if(!Locked)
			CheckProximity(new Vector2(transform.position.x, transform.position.y));
		
		// Re-checked because CheckProximity may have just locked the piece, in which case it must
		// not fly back.
		if(!Locked)
			StartCoroutine(FlyToPoint(m_restPoint));
	}

	public void CheckProximity(Vector2 point)
	{
		if((m_goalPoint - point).magnitude < m_threshold)
		{
			Locked = true;
			StartCoroutine(LockInEffect());
			DetailPlacementScene.CheckCompleted();
		}
	}

	protected IEnumerator LockInEffect()
	{
		yield return StartCoroutine(FlyToPoint(m_goalPoint));

		// Sets the ignore layer again, because FlyToPoint restores the default layer when it
		// finishes.
		Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));

		// Add effect
		Instantiate(m_effectPrefab, transform.position - Vector3.forward * 10.0f, Quaternion.identity);

		// Add sound effect.
		DetailPlacementScene.PlayPlacementSound();
	}

	protected IEnumerator FlyToPoint(Vector2 point)
	{
		Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));

		Vector3 startPos = transform.position;
		Vector3 endPos = new Vector3(point.x, point.y, transform.position.z);

		float startTime = Time.time;

		while(startTime + m_flyTime > Time.time)
		{
			yield return 1;
			transform.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, (Time.time - startTime) / m_flyTime));
		}

		Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
	}
}
