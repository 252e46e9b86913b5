using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Draggable : MonoBehaviour
{
	public Rect m_clampTo;
	
	// Offset measured in pixels. Specified Editor-side as Ypx, internally as a Vector2 (XYpx)
	// Always 0 if using mouse, but can be anything if using touch.
	public Vector2 m_touchScreenOffset;
	
	public static Vector2 iPhoneDraggingOffset {
		get {
			return new Vector2(0, 45f);
		}
	}
	
	// kind of a hack but not sure of a better way
	public bool m_keepInitialOffset = true;
	
	protected void Reset()
	{
		// Default clamp bounds span x from -510 to 510 and y from -382 to 382.
		m_clampTo = new Rect(-510, -382, 1020, 764);
	}
	
	protected Vector2 m_dragOffset;
	protected bool m_dragging = false;
	protected Sprite m_sprite;

	public bool Dragging {
		get {
			return m_dragging;
		}
	}
	
	protected void Awake()
	{
		m_sprite = GetComponent<Sprite>();
	}

	protected void OnInputDown(Vector2 position)
	{
		m_dragging = true;
		if (m_keepInitialOffset)
		{
			// Keeping the grab point stops the item from jumping to the pointer; the offset is the
			// item's position minus the input world position.
			m_dragOffset = new Vector2(transform.position.x, transform.position.y) - position;
		}
		else
		{
			m_dragOffset = Vector3.zero;
		}
		// The fixed 45-unit upward offset is always added on top of the grab point and the
		// per-item offset.
		m_dragOffset += m_touchScreenOffset + iPhoneDraggingOffset;
	}
	
	protected void Update()
	{
		// The drag ends once HybridInput reports that no input is held, whichever object got the
		// input-up message.
		if (m_dragging && !HybridInput.Dragging)
		{
			m_dragging = false;
			SendMessage("OnDragEnded", null, SendMessageOptions.DontRequireReceiver);
		}
		
		if (m_dragging)
		{
			Vector2 newPosition = HybridInput.LastInputPosition + m_dragOffset;
			// The clamp is applied on each axis so the item's position stays inside m_clampTo.
			newPosition.x = Mathf.Max(newPosition.x, m_clampTo.x);
			newPosition.x = Mathf.Min(newPosition.x, m_clampTo.xMax);
			newPosition.y = Mathf.Max(newPosition.y, m_clampTo.y);
			newPosition.y = Mathf.Min(newPosition.y, m_clampTo.yMax);
			transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
			if (m_sprite)
			{
				m_sprite.AlignToScreen();
			}
		}
	}
}
