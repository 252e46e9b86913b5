/*
 * Drives pinch zoom and drag panning of a target transform from touches. OnInputDown arms control
 * and moves the collider's centre far back. Update then scales around the midpoint of two fingers
 * or pans with one finger. When all fingers lift, it restores the collider and eases scale and
 * position back inside their limits. A press that never dragged past the threshold and never
 * became a pinch is replayed by OnInputUp as a fresh input down.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
	public const int kScreenWidth = 800;
	public const int kScreenHeight = 600;
	
	public static PinchZoom m_instance;
	
	public Transform m_target;
	
	public Vector3 m_minScale = new Vector3(1,1,1);
	public Vector3 m_maxScale = new Vector3(2.4f,2.4f,1);
	
	protected Vector3 m_desiredScale;
	protected Vector3 m_desiredPosition;
	
	public float m_panOverdrive;
	public float m_panBorder;
	
	protected bool m_isAnchored;
	protected bool m_isDoubleAnchored;
	protected Vector2 m_anchor1;
	protected Vector2 m_anchor2;
	protected Vector3 m_anchorPosition;
	protected Vector3 m_anchorScale;
	
	protected bool m_redoInput;
	protected bool m_enabled;	
	
	protected Vector2 m_redoInputPosition;
	
	/// <summary>
	/// A one-finger drag longer than this, measured between world points, cancels the replay of the
	/// press.
	/// </summary>
	public float m_threshold = 24f;	//Screen units
	
	/// <summary>
	/// While pinching, scale may reach m_maxScale times this value (2.4 × 1.6 = 3.84 by default) or
	/// drop to m_minScale divided by m_zoomOutOverdrive; after release it eases back inside the min
	/// and max.
	/// </summary>
	public float m_zoomInOverdrive = 1.6f;
	public float m_zoomOutOverdrive = 1f;
	
	public bool m_doNotClaimInstance = false;
	protected float m_colliderOffset;
	
	public void ZoomOut()
	{
		// Keeps the current z so only x and y recentre; Update eases toward these targets once no
		// touch is active.
		m_desiredScale = Vector3.one;
		m_desiredPosition = new Vector3(0,0,m_desiredPosition.z);	
	}
	
	public void OnInputDown(Vector2 inputPosition)
	{
		m_enabled = true;		
		
		m_redoInput = true;
		m_redoInputPosition = inputPosition;
		
		//Break the collider so it's neutral
		GetComponent<BoxCollider>().center = new Vector3(0f,0f,-2990 - transform.position.z);
	}
	
	public void OnInputUp(Vector2 inputPosition)
	{
		if (m_redoInput)
		{
			gameObject.layer = Layer.NON_INTERACTIVE;
			HybridInput.ProcessInput(HybridInput.InputDown, Camera.main.WorldToScreenPoint(m_redoInputPosition));
			gameObject.layer = Layer.DEFAULT;
		}
	}
	
	protected void Start()
	{
		if(!m_doNotClaimInstance)
			m_instance = this;
		m_desiredScale = Vector3.one;
		m_colliderOffset = GetComponent<BoxCollider>().center.z;
		
		if( DisplayMetrics.LargeScreen)
		{
			gameObject.layer = Layer.NON_INTERACTIVE;			
			Debug.Log("On a large screen");
		}
	}
	
	protected void Update ()
	{
		if (m_enabled)
		{
			//Perform pinch zoom
			Touch[] touches = Input.touches;
		
			//Two touches - apply zoom
			if (touches.Length >= 2)
			{
				//Nullify the right finger held element
				m_isAnchored = false; 	//We no longer use one finger, we use two. Table is flipped!
				m_redoInput = false;		
	
				// Anchors are captured once per pinch, so zoom is measured against where both
				// fingers first landed.
				if (!m_isDoubleAnchored)
				{	
					m_isDoubleAnchored = true;
					m_anchor1 = Camera.main.ScreenToWorldPoint(touches[0].position);
					m_anchor2 = Camera.main.ScreenToWorldPoint(touches[1].position);
								
					m_anchorPosition = m_target.position;
					m_anchorScale = m_target.localScale;
				}
				
				Vector2 newPos1 = Camera.main.ScreenToWorldPoint(touches[0].position);
				Vector2 newPos2 = Camera.main.ScreenToWorldPoint(touches[1].position);
				
				float oldDistance = Vector2.Distance(m_anchor1, m_anchor2);
				float newDistance = Vector2.Distance(newPos1, newPos2);
				
				// Fingers 100 apart at the start and 150 apart now give 1.5, so an anchor scale of
				// 1 becomes 1.5 before clamping.
				float zoomFactor = newDistance / oldDistance;
				
				//Set the target zoom factor
				m_desiredScale = m_anchorScale * zoomFactor;
				m_desiredScale.x = Mathf.Clamp(m_desiredScale.x, m_minScale.x / m_zoomOutOverdrive, m_maxScale.x * m_zoomInOverdrive);
				m_desiredScale.y = Mathf.Clamp(m_desiredScale.y, m_minScale.y / m_zoomOutOverdrive, m_maxScale.y * m_zoomInOverdrive);
				m_desiredScale.z = 1;
				
				m_target.localScale = m_desiredScale;
				
				// The target is placed so the point under the starting midpoint follows the
				// current midpoint, scaled by the zoom ratio: anchor position 0, both midpoints at
				// 10 and a ratio of 2 give 10 + (0 − 10) × 2 = −10.
				Vector2 newOrigin = (newPos1 + newPos2)/(2);
				Vector2 oldOrigin = (m_anchor1 + m_anchor2)/(2);
				
				//Second calculate position, we're zooming on the anchor origin
				m_desiredPosition = (Vector3)newOrigin + (m_anchorPosition - (Vector3)oldOrigin) * m_target.localScale.x / m_anchorScale.x;
			}	
		
			//One touch - pan
			else if (touches.Length == 1)
			{
				// Dropping from two fingers to one ends the pinch; m_isAnchored is false by then,
				// so the pan re-anchors on this frame.
				m_isDoubleAnchored = false;
							
				if (!m_isAnchored)
				{
					m_isAnchored = true;
					m_anchor1 = Camera.main.ScreenToWorldPoint(touches[0].position);
					m_anchorPosition = m_target.position;
				}
				
				Vector2 curPos = Camera.main.ScreenToWorldPoint(touches[0].position);
	
				Vector2 deltaPos = curPos - m_anchor1;
				
				//Disable redoing this input if we can't make the motion		
				if (deltaPos.magnitude > m_threshold)
					m_redoInput = false;
				
				m_desiredPosition = m_anchorPosition + (Vector3)deltaPos;
				
			}
			else
			{
				//No input, we've lifted our finger, turn off control
				
				m_isAnchored = false;
				m_isDoubleAnchored = false;
				// All fingers have lifted: control stops until the next OnInputDown, and the
				// collider centre returns to the value read in Start.
				m_enabled = false;
				GetComponent<BoxCollider>().center = Vector3.forward * m_colliderOffset;
				
			}
			
		}

		if (!m_enabled)
		{
			//Clamp with zoom constraints
			m_desiredScale.x = Mathf.Clamp(m_desiredScale.x,m_minScale.x,m_maxScale.x);
			m_desiredScale.y = Mathf.Clamp(m_desiredScale.y,m_minScale.y,m_maxScale.y);
			
			// Each idle frame moves 60 percent of the way to the clamped target: at scale 3 with a
			// target of 2.4, the next scale is 1.44 + 1.2 = 2.64.
			Vector3 interpScale = (m_desiredScale * 0.6f + m_target.localScale * 0.4f);
			interpScale.z = 1;
			
			m_desiredPosition.x = m_desiredPosition.x * interpScale.x / m_target.localScale.x;
			m_desiredPosition.y = m_desiredPosition.y * interpScale.y / m_target.localScale.y;						
			
			Vector3 curPos = m_target.localPosition;
			
			curPos.x = curPos.x * interpScale.x / m_target.localScale.x;
			curPos.y = curPos.y * interpScale.y / m_target.localScale.y;				
			
			m_target.localScale = interpScale;
			m_target.localPosition = curPos;
		}
		
		//Clamp this based on the current zoom
		float windowX = (kScreenWidth*0.5f + m_panBorder) * Mathf.Max(0f, m_target.localScale.x - m_minScale.x);
		float windowY = (kScreenHeight*0.5f + m_panBorder) * Mathf.Max(0f, m_target.localScale.y - m_minScale.y);
		
		// While touching, the position may pass the window by m_panOverdrive and is applied at
		// once; after release it is eased and clamped strictly to the window.
		if (m_enabled)
		{
			//When we're touching overdrive a bit off
			m_desiredPosition.x = Mathf.Clamp(m_desiredPosition.x, -windowX - m_panOverdrive, windowX + m_panOverdrive);
			m_desiredPosition.y = Mathf.Clamp(m_desiredPosition.y, -windowY - m_panOverdrive, windowY + m_panOverdrive);
		
			m_desiredPosition.z = m_target.position.z;
			
			m_target.position = m_desiredPosition;
			
		}
		else
		{
			//When we're done touching snap
			m_desiredPosition.x = Mathf.Clamp(m_desiredPosition.x, -windowX, windowX);
			m_desiredPosition.y = Mathf.Clamp(m_desiredPosition.y, -windowY, windowY);
		
			m_desiredPosition.z = m_target.position.z;
			
			// Moves 60 percent toward the target, then clamps again so a shrinking window pulls
			// the object back inside.
			Vector3 interpPosition = m_desiredPosition * 0.6f + m_target.position * 0.4f;
			interpPosition.x = Mathf.Clamp(interpPosition.x, -windowX, windowX);
			interpPosition.y = Mathf.Clamp(interpPosition.y, -windowY, windowY);
			
			m_target.position = interpPosition;			
		}
		
	}
}
