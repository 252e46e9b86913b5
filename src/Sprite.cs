using UnityEngine;
using System.Collections;

/// <summary>
/// A quad showing one SpriteUV frame of an Atlas. The quad is the frame's pixel size in local
/// units, centred on the object, with its corners' UVs taken from the frame, so every sprite of an
/// atlas can share that atlas's material. A null frame shows nothing: the quad has no triangles.
/// The renderer's enabled flag and colour stay the callers' own, except while a fade runs.
/// </summary>
public class Sprite : MonoBehaviour
{
	public SpriteUV m_spriteUV;
	/// <summary>
	/// Fraction of the frame cut off at the right edge: 0 shows all of it, 1 none. Applied by
	/// SyncWithAtlas.
	/// </summary>
	public float m_rightBorder = 0f;
	public SpriteCollisionPolygon[] m_collisionPolygons;
	
	[SerializeField]
	protected SpriteMaterial m_spriteMaterial;
	
	protected Mesh m_mesh;
	protected Material m_atlasMaterial;
	// Each fade, and a SetSpriteUV during one, counts up, so a fade that is no longer the latest stops.
	protected int m_fadeCount = 0;
	protected bool m_fading = false;
	// The colour's alpha before fading began, given back when the fade ends.
	protected float m_fullAlpha = 1f;
	
	public SpriteMaterial SpriteMaterial {
		get { return m_spriteMaterial; }
		set {
			m_spriteMaterial = value;
			SyncWithAtlas();
		}
	}
	
	public SpriteUV GetSpriteUV()
	{
		return m_spriteUV;
	}
	
	/// <summary>
	/// Shows the frame at once (null shows nothing), ending any fade in progress.
	/// </summary>
	public void SetSpriteUV(SpriteUV spriteUV)
	{
		if (m_fading)
		{
			++m_fadeCount;
			m_fading = false;
			SetAlpha(m_fullAlpha);
		}
		m_spriteUV = spriteUV;
		SyncWithAtlas();
	}
	
	public void SetSpriteUV(SpriteUV spriteUV, SpriteMaterial spriteMaterial)
	{
		m_spriteMaterial = spriteMaterial;
		SetSpriteUV(spriteUV);
	}
	
	/// <summary>
	/// Fades the colour's alpha down to 0, switches to the frame, and fades it back up. Between two
	/// frames each half takes half the time; from or to nothing the one fade takes all of it.
	/// </summary>
	public Coroutine FadeToSpriteUV(SpriteUV spriteUV, float seconds)
	{
		if (!m_fading)
		{
			m_fullAlpha = renderer.material.color.a;
			m_fading = true;
		}
		return StartCoroutine(_FadeToSpriteUV(spriteUV, seconds, ++m_fadeCount));
	}
	
	/// <summary>
	/// Rebuilds the quad and picks the material from the shown frame's atlas, after a change of
	/// frame, blend mode or m_rightBorder.
	/// </summary>
	public void SyncWithAtlas()
	{
		if (m_mesh == null)
		{
			CreateQuad();
		}
		if (m_spriteUV == null)
		{
			m_mesh.triangles = new int[0];
			return;
		}
		Atlas atlas = m_spriteUV.atlas;
		Material material = atlas.materials[(int)m_spriteMaterial];
		// The material is only swapped when it changes, so a colour a caller gave the renderer's
		// own copy survives frame changes within the atlas.
		if (material != m_atlasMaterial)
		{
			m_atlasMaterial = material;
			material.mainTexture = atlas.texture;
			renderer.sharedMaterial = material;
		}
		// The left edge stays put and the right edge moves in, in the quad and in its UVs alike.
		float shown = 1f - m_rightBorder;
		Vector2 size = m_spriteUV.size;
		Rect uv = m_spriteUV.uvRect;
		float left = -size.x * 0.5f;
		float right = left + size.x * shown;
		float bottom = -size.y * 0.5f;
		float top = size.y * 0.5f;
		float uvRight = uv.xMin + uv.width * shown;
		m_mesh.vertices = new Vector3[] {
			new Vector3(left, bottom, 0f), new Vector3(right, bottom, 0f),
			new Vector3(left, top, 0f), new Vector3(right, top, 0f) };
		m_mesh.uv = new Vector2[] {
			new Vector2(uv.xMin, uv.yMin), new Vector2(uvRight, uv.yMin),
			new Vector2(uv.xMin, uv.yMax), new Vector2(uvRight, uv.yMax) };
		m_mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
	}
	
	/// <summary>
	/// Moves the sprite so its bottom-left corner lies on a whole screen pixel, keeping art crisp.
	/// </summary>
	public void AlignToScreen()
	{
		Camera camera = Camera.main;
		Vector2 size = m_spriteUV != null ? m_spriteUV.size : Vector2.zero;
		Vector3 corner = camera.WorldToScreenPoint(transform.TransformPoint(new Vector3(-size.x * 0.5f, -size.y * 0.5f, 0f)));
		Vector3 snapped = new Vector3(Mathf.Round(corner.x), Mathf.Round(corner.y), corner.z);
		transform.position += camera.ScreenToWorldPoint(snapped) - camera.ScreenToWorldPoint(corner);
	}
	
	protected void Awake()
	{
		// A copy made by Instantiate gets its own quad rather than sharing the original's.
		CreateQuad();
		SyncWithAtlas();
	}
	
	protected void CreateQuad()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		m_mesh = new Mesh();
		filter.mesh = m_mesh;
	}
	
	protected void SetAlpha(float alpha)
	{
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
	
	protected IEnumerator _FadeToSpriteUV(SpriteUV spriteUV, float seconds, int fade)
	{
		bool fadeOut = m_spriteUV != null && m_spriteUV != spriteUV;
		bool fadeIn = spriteUV != null;
		float phase = (fadeOut && fadeIn) ? seconds * 0.5f : seconds;
		// Fading in starts from 0 unless the frame was already showing.
		float inFrom = (fadeOut || m_spriteUV == null) ? 0f : renderer.material.color.a;
		if (fadeOut)
		{
			yield return StartCoroutine(Fade(renderer.material.color.a, 0f, phase, fade));
			if (fade != m_fadeCount)
			{
				yield break;
			}
		}
		m_spriteUV = spriteUV;
		SyncWithAtlas();
		if (fadeIn)
		{
			yield return StartCoroutine(Fade(inFrom, m_fullAlpha, phase, fade));
			if (fade != m_fadeCount)
			{
				yield break;
			}
		}
		SetAlpha(m_fullAlpha);
		m_fading = false;
	}
	
	// Lerps the alpha over the seconds, stopping early once a newer fade has begun.
	protected IEnumerator Fade(float from, float to, float seconds, int fade)
	{
		float startTime = Time.time;
		while (Time.time < startTime + seconds && fade == m_fadeCount)
		{
			SetAlpha(Mathf.Lerp(from, to, (Time.time - startTime) / seconds));
			yield return null;
		}
	}
}
