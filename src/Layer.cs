using UnityEngine;

/// <summary>
/// Layer numbers and helpers. HybridInput hits layer 0 always and layer 8 only while a Zoomup is
/// open; layer 2 is the engine's Ignore Raycast. Inside a Zoomup the layers are 8 (interactive,
/// open), 9 (not interactive, open), 10 (interactive, closed) and 11 (not interactive, closed).
/// </summary>
public static class Layer
{
	public const int DEFAULT = 0;
	public const int NON_INTERACTIVE = 2;

	const int ZOOMUP_INTERACTIVE = 8;
	const int ZOOMUP_IGNORE = 9;
	const int IN_ZOOMUP = 10;
	const int FROM_ZOOMUP = 11;

	public static void SetLayerRecursive(GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursive(child.gameObject, layer);
	}

	/// <summary>
	/// The layer that takes this object out of input in its context: 2 in a scene, 9 or 11 under
	/// a Zoomup (open or closed), so the Zoomup can still tell its objects apart.
	/// </summary>
	public static int GetIgnore(GameObject obj)
	{
		int zoomupLayer = ZoomupLayer(obj);
		if (zoomupLayer == ZOOMUP_INTERACTIVE || zoomupLayer == ZOOMUP_IGNORE)
			return ZOOMUP_IGNORE;
		if (zoomupLayer == IN_ZOOMUP || zoomupLayer == FROM_ZOOMUP)
			return FROM_ZOOMUP;
		return NON_INTERACTIVE;
	}

	/// <summary>
	/// The layer that gives this object input in its context: 0 in a scene, 8 under an open
	/// Zoomup, 10 under a closed one (the Zoomup turns 10 into 8 when it opens).
	/// </summary>
	public static int GetDefault(GameObject obj)
	{
		int zoomupLayer = ZoomupLayer(obj);
		if (zoomupLayer == ZOOMUP_INTERACTIVE || zoomupLayer == ZOOMUP_IGNORE)
			return ZOOMUP_INTERACTIVE;
		if (zoomupLayer == IN_ZOOMUP || zoomupLayer == FROM_ZOOMUP)
			return IN_ZOOMUP;
		return DEFAULT;
	}

	public static int Mask(params int[] layers)
	{
		int mask = 0;
		foreach (int layer in layers)
			mask |= 1 << layer;
		return mask;
	}

	/// <summary>
	/// True when HybridInput can hit the object's layer (0, or 8 while its Zoomup is open).
	/// </summary>
	public static bool IsInputLayer(GameObject obj)
	{
		return obj.layer == DEFAULT || obj.layer == ZOOMUP_INTERACTIVE;
	}

	// The Zoomup layer of the object or of its nearest ancestor on one, or -1 outside any Zoomup.
	static int ZoomupLayer(GameObject obj)
	{
		for (Transform t = obj.transform; t != null; t = t.parent)
		{
			if (t.gameObject.layer >= ZOOMUP_INTERACTIVE && t.gameObject.layer <= FROM_ZOOMUP)
				return t.gameObject.layer;
		}
		return -1;
	}
}
