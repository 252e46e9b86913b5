/*
 * Merges mouse button 0 and the first touch into one per-frame stream of Down, Drag and Up bit
 * flags. One raycast per frame finds the object under the pointer, updates the static hover,
 * position and drag state, and sends OnInputDown, OnInputDrag and OnInputUp to that object. A
 * registered interloper sees every message first and can swallow it. ProcessInput lets other code
 * inject input through the instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gets input from mouse and touchscreen input, sends flags and world-space
/// coordinates to whatever objects were hit. Messages that are sent:
/// OnInputDown(Vector2 position), OnInputDrag(Vector2 position), OnInputUp(Vector2 position)
/// </summary>
[AddComponentMenu("Input/HybridInput")]
public class HybridInput : MonoBehaviour
{
	/// <summary>
	/// Only one interloper is kept; registering replaces the previous one.
	/// </summary>
	protected static IInputInterloper m_interloper; // keeping static cause one scene doesn't live with multiple HybridInput instances
	
	public static void RegisterInterloper(IInputInterloper newInterloper)
	{
		m_interloper = newInterloper;
	}
	
	/// <summary>
	/// World-space point, updated only on frames with at least one flag set.
	/// </summary>
	public static Vector2 LastInputPosition {
		get;
		private set;
	}
	
	public static float LastInputTime {
		get;
		private set;
	}
	
	public static bool Dragging {
		get;
		private set;
	}
	
	public static GameObject LastHovered {
		get;
		private set;
	}
	
	/// <summary>
	/// Newest first, one entry per Down, pruned after 15 seconds each Update.
	/// </summary>
	public static List<InputInfo> RecentInput {
		get;
		private set;
	}
	
	protected static HybridInput m_instance = null;
	
	/// <summary>
	/// Unlike LastInputPosition, this is in screen pixels.
	/// </summary>
	public Vector2 DragStartPosition { get; private set; }
	public float DragStartTime { get; private set; }

	// input flags
	public const int InputDown = 1;
	public const int InputDrag = 2;
	public const int InputUp = 4;
	
	public static void ProcessInput(int flags, Vector2 position)
	{
		m_instance._ProcessInput(flags, position);
	}
	
	protected void Awake()
	{
		TouchScreenKeyboard.hideInput = true;
		
		m_instance = this;
		HybridInput.RecentInput = new List<InputInfo>();
	}
	
	protected void Update()
	{
		RecentInput.RemoveAll((info) => { return Time.time - info.time > 15; });
		
		// this doesn't change
		bool mouseDown = Input.GetMouseButtonDown(0);
		// Flags can combine. On the frame the button is pressed, both Down and Held are true, so
		// flags are 3 and OnInputDown then OnInputDrag are sent.
		bool mouse = Input.GetMouseButton(0);
		bool mouseUp = Input.GetMouseButtonUp(0);

		// this changes per touch
		bool tDown = false, tdrag = false, tUp = false;

		if (Input.touchCount > 0)
		{
			tDown = (Input.GetTouch(0).phase == TouchPhase.Began);
			tdrag = (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary);
			tUp = (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled);
		}

		bool usingTouch = Input.touchCount > 0;
		// Any active touch overrides the mouse position.
		Vector2 inputPosition = usingTouch ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
		
		int flags = 0;
		flags |= (mouseDown || tDown) ? InputDown : 0;
		flags |= (mouse || tdrag) ? InputDrag : 0;
		flags |= (mouseUp || tUp) ? InputUp : 0;

		_ProcessInput(flags, inputPosition);
	}

    protected void _ProcessInput(int phaseFlags, Vector2 inputPosition)
	{
		// Choose layermask
		if (Zoomup.Current)
		{
			// While a Zoomup is current, layer 8 is raycast as well as layer 0.
			m_layerMask = Layer.Mask(0, 8);
		}
		else
		{
			m_layerMask = Layer.Mask(0);
		}
		
		// Raycast once
		GameObject hitObject;
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(inputPosition);
		// The raycast runs even with no flags, so LastHovered tracks hovering.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_layerMask))
		{
			hitObject = hit.collider.gameObject;
		}
		else
		{
			hitObject = null;
		}
		LastHovered = hitObject;
		
		if (phaseFlags != 0)
		{
			LastInputTime = Time.time;
		}
		
		// Projects the screen point to the near clip plane, keeping only x and y for the messages.
		Vector3 worldInputPosition =
			Camera.main.ScreenToWorldPoint(
				new Vector3(inputPosition.x, inputPosition.y, Camera.main.nearClipPlane)
			);
		Vector2 worldInputPosition2D = new Vector2(worldInputPosition.x, worldInputPosition.y);
		
		if (phaseFlags != 0)
		{
			LastInputPosition = worldInputPosition2D;
		}
		
		if ((phaseFlags & InputDown) != 0)
		{
			DragStartPosition = inputPosition;
			DragStartTime = Time.time;
			HybridInput.Dragging = true;
			RecentInput.Insert(0, new InputInfo(Time.time, hitObject != null));
			MessageTopObject(hitObject, worldInputPosition2D, "OnInputDown");
		}
		if ((phaseFlags & InputDrag) != 0)
		{
			MessageTopObject(hitObject, worldInputPosition2D, "OnInputDrag");
		}
		if ((phaseFlags & InputUp) != 0)
		{
			HybridInput.Dragging = false;
			MessageTopObject(hitObject, worldInputPosition2D, "OnInputUp");
		}
	}
	
	protected int m_layerMask;
	protected DeviceOrientation m_currentOrientation;
	
	protected void MessageTopObject(GameObject topObject, Vector2 worldInputPosition, string message)
	{
		if (TryInterloper(message, worldInputPosition, topObject))
		{
			// interloper stole the message, ignore this message
		}
		else if (topObject != null)
		{
			topObject.SendMessage(message, worldInputPosition, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns true when the interloper consumes the message. It is asked even if no object was
	/// hit, so it can react to clicks on empty space.
	/// </summary>
	protected bool TryInterloper(string functionName, Vector2 inputPosition, GameObject hitObject) {
		if (m_interloper == null)
		{
			return false;
		}
		switch (functionName)
		{
		case "OnInputDown":
			return m_interloper.InputDown(inputPosition, hitObject);
		case "OnInputUp":
			return m_interloper.InputUp(inputPosition, hitObject);
		case "OnInputDrag":
			return m_interloper.InputDrag(inputPosition, hitObject);
		}
		return false;
    }
}

public struct InputInfo
{
	public float time;
	public bool hit;
	public InputInfo(float time, bool hit)
	{
		this.time = time;
		this.hit = hit;
	}
}
