/*
 * A draggable piece that locks onto its goal position when dropped within 22 units of it. Locking
 * moves the piece to the non-interactive layer and reports to ConstellationPuzzle. It also saves a
 * state flag named after the GameObject and spawns a clone that grows and darkens while the
 * original fades to m_fadeColor. ParentPuzzle must be set before any lock-in.
 */
using System.Collections;
using UnityEngine;

public class Constellation : MonoBehaviour
{
	public Vector3 m_goalPosition;

	public Vector3 m_startPosition;

	public float m_fadeOutTime = 0.6f;
	
	/// <summary>
	/// Drops closer than 22 units to the goal lock in.
	/// </summary>
	public const float m_threshold = 22f;

	public Color m_fadeColor;

	/// <summary>
	/// Update compares this with the product of the x and y offsets to a top corner.
	/// </summary>
	public const float m_fullsizeConst = 11520;

	protected bool m_locked;

	public bool Locked
	{
		get
		{
			return m_locked;
		}
	}

	public ConstellationPuzzle ParentPuzzle
	{
		get;
		set;
	}

	[ContextMenu("Set Goal Here")]
	protected void TakeGoalPosition()
	{
		m_goalPosition = base.transform.position;
	}

	[ContextMenu("Set Start Here")]
	protected void TakeStartPosition()
	{
		m_startPosition = base.transform.position;
	}

	/// <summary>
	/// Uses the corner (-400,300) when x &lt;= 0 and (400,300) otherwise, and gives full scale when
	/// |dx * dy| exceeds 11520. At (0,0) the product is 120000, so the piece is full size; at
	/// (-350,250) it is 2500, so it is half size.
	/// </summary>
	protected void Update()
	{
		Vector3[] cornerList = { new Vector3(-400, 300, 0), new Vector3(400, 300, 0) };
		Vector3 corner;
		if (base.transform.position.x <= 0)
		{
			corner = cornerList[0];
		}
		else
		{
			corner = cornerList[1];
		}
		Vector3 difference = corner - base.transform.position;
		if (Mathf.Abs(difference.x * difference.y) > m_fullsizeConst)
		{
			base.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			base.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}
	}

	/// <summary>
	/// The back hotspot stays off for the whole drag. OnDragEnded turns it on again whether or not
	/// the piece locks.
	/// </summary>
	protected void OnInputDown()
	{
		Node.CurrentNode.m_backHotspot.gameObject.active = false;
	}

	protected void OnDragEnded()
	{
		Node.CurrentNode.m_backHotspot.gameObject.active = true;
		if (Vector3.Distance(base.transform.position, this.m_goalPosition) < m_threshold)
		{
			this.LockIn_Logic();
			this.LockIn_Visuals();
		}
	}

	/// <summary>
	/// ConstellationPuzzle.Start calls this without the visuals to restore saved locks, so this
	/// path plays no sound and saves no flag.
	/// </summary>
	public void LockIn_Logic()
	{
		// The non-interactive layer takes the locked piece out of dragging.
		Layer.SetLayerRecursive(base.gameObject, Layer.NON_INTERACTIVE);
		base.transform.position = m_goalPosition;
		this.m_locked = true;
		this.ParentPuzzle.CheckCompleted();
	}

	/// <summary>
	/// Runs after LockIn_Logic, so the clone is instantiated at the goal position and on the
	/// non-interactive layer. The clone glows and then destroys itself, while this piece only
	/// fades.
	/// </summary>
	protected void LockIn_Visuals()
	{
		StateManager.Set("science_05_locked_" + this.gameObject.name, true);
		AudioManager.PlaySFX(this.ParentPuzzle.m_sfx);
		Constellation clone = UnityEngine.Object.Instantiate(this, base.transform.position, Quaternion.identity) as Constellation;
		this.GetComponent<Sprite>().SyncWithAtlas();
        clone.GetComponent<Sprite>().SyncWithAtlas();
		clone.GlowClone();
		this.StartCoroutine(this.Fade());
	}

	protected IEnumerator Fade()
	{
		float startTime = Time.time;
		float endTime = Time.time + this.m_fadeOutTime;
		while (Time.time < endTime)
		{
			// InverseLerp maps the elapsed time to 0..1 to blend from half white to m_fadeColor.
			// After the loop the colour is set exactly, since the last frame may stop short of 1.
			this.renderer.material.color = Color.Lerp(Color.white*0.5f, this.m_fadeColor, Mathf.InverseLerp(startTime, endTime, Time.time));
			yield return 1;
		}
		this.renderer.material.color = this.m_fadeColor;
		yield break;
	}

	protected void GlowClone()
	{
		this.StartCoroutine(this.GlowCloneCoroutine());
	}

	protected IEnumerator GlowCloneCoroutine()
	{
		float startTime = Time.time;
		float endTime = Time.time + this.m_fadeOutTime;
		while (Time.time < endTime)
		{
			float prog = Mathf.InverseLerp(startTime, endTime, Time.time);
			this.renderer.material.color = Color.Lerp(Color.white*0.5f, Color.black, prog);
			// The clone grows from scale 1 to 1.4 while darkening to black, and its GameObject is
			// destroyed when the time runs out.
			this.transform.localScale = new Vector3(1f, 1f, 1f) * Mathf.Lerp(1f, 1.4f, prog);
			yield return 1;
		}
		UnityEngine.Object.Destroy(this.gameObject);
		yield break;
	}
}
