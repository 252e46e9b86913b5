/*
 * Runs a secondary camera that zooms from a point in the main view into a centred viewport and
 * back, along with a frame mesh and an input blocker. Awake scales the camera and content, hides
 * them and computes the open viewport. Open and Close animate the camera's pixel rect and the
 * frame over m_zoomTime with smoothstep, switch layers under m_root and broadcast messages to the
 * content. Current holds this zoomup only from the end of opening to the start of closing, and
 * Transitioning is true during either animation.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Zoomup/Zoomup")]
public class Zoomup : MonoBehaviour
{
	public static Zoomup Current
	{
		get;
		private set;
	}
	
	public Transform m_origin;
	public Transform m_root;
	public GameObject m_blocker;
	public MeshRenderer m_frame;
	public float m_zoomTime = 0.5f;
	public float m_scalingFactor = 1.0f;
	
	
	protected Rect m_openRect;
	/// <summary>
	/// Reference size, in pixels, for turning m_openRect into a normalized camera rect and for the
	/// fixed 4:3 aspect.
	/// </summary>
	const float ORIG_WIDTH = 800;
	const float ORIG_HEIGHT = 600;
	const int IGNORE_RAYCAST_LAYER = 2;
	const int INTERACTIVE_LAYER = 8;
	const int TO_ZOOMUP_LAYER = 9;
	const int IN_ZOOMUP_LAYER = 10;
	const int FROM_ZOOMUP_LAYER = 11;
	static float m_zoomupAspect = ORIG_WIDTH/ORIG_HEIGHT;
	protected bool m_transitioning = false;
	public bool Transitioning
	{
		get { return m_transitioning; }
	}

	[ContextMenu("Copy Open Rect to Camera")]
	public void CopyOpenRect()
	{
		camera.rect = new Rect(m_openRect.x / ORIG_WIDTH, m_openRect.y / ORIG_HEIGHT, m_openRect.width / ORIG_WIDTH, m_openRect.height / ORIG_HEIGHT);
	}
	
	protected void Awake()
	{
		// Orthographic size and root scale are multiplied by the same factor, so the content fills
		// the same share of the view.
		camera.orthographicSize *= m_scalingFactor;
		
		Vector3 scale = m_root.localScale;
		scale.Scale(new Vector3(m_scalingFactor, m_scalingFactor, 1.0f));
		m_root.localScale = scale;

		camera.enabled = false;
		m_frame.enabled = false;	
		
		m_blocker.layer = IGNORE_RAYCAST_LAYER;

		SwitchFromZoomupLayer(m_root);
		
		if (SystemInfox.IsD3D)
		{
			transform.Translate(new Vector3(0.5f,0.5f,0.0f));
		}
		
		
		float origAspect = ORIG_WIDTH / ORIG_HEIGHT;
		m_zoomupAspect = ORIG_WIDTH/ORIG_HEIGHT;
		float currentAspect = ((float)Screen.width / Screen.height);		
				
		// Example: a 1280x720 screen with factor 1 gives openH 540, openW 540 * 1.778 = 960, openX
		// 160, openY 90, a 4:3-height box centred on screen.
		float openH = Screen.height / origAspect * m_scalingFactor;
		float openW = openH * currentAspect;
		
		float openX = (Screen.width - openW) / 2;	
		float openY = (Screen.height - openH) / 2;
 		
		m_openRect = new Rect(openX, openY, openW, openH);		
	}
	
	protected void SetBlockerZ(float newZ)
	{
		Vector3 pos = m_blocker.transform.position;
		pos.z = newZ;
		m_blocker.transform.position = pos;
	}
	
	public void Open()
	{
		StartCoroutine(_Open());
	}
	
	protected IEnumerator _Open()
	{
		m_transitioning = true;
		
		SwitchToZoomupLayer(m_root);
		m_root.BroadcastMessage("OnZoomupBeganOpening", null, SendMessageOptions.DontRequireReceiver);
	
		// While animating, the blocker can take raycasts and sits at z -2000; after opening it
		// drops to -1000.
		m_blocker.layer = Layer.DEFAULT;
		SetBlockerZ(-2000);
		m_frame.enabled = true;

		camera.enabled = true;
		float startTime = Time.time;
		
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(m_origin.position);
		// The zoom starts from a 2x2 pixel rect at the origin's screen position.
		Rect originRect = new Rect(screenPosition.x,screenPosition.y,2,2);

		Vector3 frameOriginPosition = new Vector3(m_origin.position.x, m_origin.position.y, m_frame.transform.position.z);
		Vector3 frameOpenPosition = new Vector3(0,0,m_frame.transform.position.z);
		
		while(Time.time - startTime < m_zoomTime)
		{			
			float t = (Time.time - startTime) / m_zoomTime;
			t = Mathfx.SmoothStep01(t);
			
			camera.pixelRect = Mathfx.Lerp(originRect, m_openRect, t);
			// The aspect stays at 4:3 whatever shape the rect has during the zoom.
			camera.aspect = m_zoomupAspect;
			
			m_frame.transform.position = Vector3.Lerp(frameOriginPosition, frameOpenPosition, t);
			m_frame.transform.localScale = (Vector3.one) * t * m_scalingFactor;
			
			yield return 0;
		}

		camera.pixelRect = m_openRect;
		camera.aspect = m_zoomupAspect;

		m_frame.transform.position = frameOpenPosition;
		m_frame.transform.localScale = (Vector3.one) * m_scalingFactor;
		
		// This is set only after the animation ends, so ZoomupBlocker cannot close a zoomup that
		// is still opening.
		Current = this;
		
		m_root.BroadcastMessage("OnZoomupFinishedOpening", null, SendMessageOptions.DontRequireReceiver);
			
		m_transitioning = false;
		
		SetBlockerZ(-1000);
	}
	
	protected void SwitchToZoomupLayer(Transform parent)
	{
		// Objects on the interactive or in-zoomup layer become interactive, and any other object
		// goes to the to-zoomup layer; the same rule applies recursively to every child.
		if(parent.gameObject.layer == INTERACTIVE_LAYER || parent.gameObject.layer == IN_ZOOMUP_LAYER)
		{
			parent.gameObject.layer = INTERACTIVE_LAYER;
		}
		else
		{
			parent.gameObject.layer = TO_ZOOMUP_LAYER;
		}
		
		foreach(Transform child in parent)
		{
			SwitchToZoomupLayer(child);
		}
	}
	
	public Coroutine Close()
	{
		return StartCoroutine(_Close());
	}
	
	protected IEnumerator _Close()
	{
		SetBlockerZ(-2000);
		m_transitioning = true;
		// Cleared first, so further blocker input cannot start a second close.
		Current = null;
		
		float startTime = Time.time;
		
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(m_origin.position);
		Rect originRect = new Rect(screenPosition.x,screenPosition.y,2,2);

		Vector3 frameOriginPosition = new Vector3(m_origin.position.x, m_origin.position.y, m_frame.transform.position.z);
		Vector3 frameOpenPosition = new Vector3(0,0,m_frame.transform.position.z);
		
		while(Time.time - startTime < m_zoomTime)
		{
			float t = (Time.time - startTime) / m_zoomTime;
			t = Mathfx.SmoothStep01(t);
					
			camera.pixelRect = Mathfx.Lerp(m_openRect, originRect, t);
			camera.aspect = m_zoomupAspect;
			
			m_frame.transform.position = Vector3.Lerp(frameOpenPosition, frameOriginPosition, t);
			// The frame shrinks linearly in t until it reaches zero scale.
			m_frame.transform.localScale = (Vector3.one) * (1.0f - t) * m_scalingFactor;
			
			yield return 0;
		}	
		
		camera.pixelRect = originRect;
		camera.aspect = m_zoomupAspect;
		m_frame.transform.position = frameOriginPosition;
		m_frame.transform.localScale = Vector3.zero;
		
		m_frame.enabled = false;
		camera.enabled = false;
		// The blocker stops catching raycasts once the zoomup is closed.
		m_blocker.layer = IGNORE_RAYCAST_LAYER;
		
		SwitchFromZoomupLayer(m_root);
		
		m_root.BroadcastMessage("OnZoomupFinishedClosing", null, SendMessageOptions.DontRequireReceiver);
		m_transitioning = false;
	}
	
	protected void SwitchFromZoomupLayer(Transform parent)
	{
		if(parent.gameObject.layer == INTERACTIVE_LAYER || parent.gameObject.layer == IN_ZOOMUP_LAYER)
		{
			// The reverse mapping: interactive or in-zoomup objects become in-zoomup, and
			// everything else goes to the from-zoomup layer.
			parent.gameObject.layer = IN_ZOOMUP_LAYER;
		}
		else
		{
			parent.gameObject.layer = FROM_ZOOMUP_LAYER;
		}
		
		foreach(Transform child in parent)
		{
			SwitchFromZoomupLayer(child);
		}
	}
}
