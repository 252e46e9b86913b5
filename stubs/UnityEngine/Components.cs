// Stand-in for the Unity engine (3.x API): assets and built-in components. They hold their values
// (clip, volume, colour, texture, text, particles) and compute what the game reads back (an animation
// or sound plays for its length, a camera maps screen to world); they draw and sound nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}
	public class Texture2D : Texture
	{
		/// <summary>
		/// Both sizes are ignored in this stub, whereas Unity's Texture2D keeps them as its width
		/// and height.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero, mainTextureScale = new Vector2(1, 1);
		public Material() { m_colors["_Color"] = Color.white; }
		public Material(Material source) : this()
		{
			if (source == null) return;
			name = source.name; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (var p in source.m_floats) m_floats[p.Key] = p.Value;
			foreach (var p in source.m_colors) m_colors[p.Key] = p.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string property, float value) { m_floats[property] = value; }
		public float GetFloat(string property) { float f; return m_floats.TryGetValue(property, out f) ? f : 0f; }
		public void SetColor(string property, Color value) { m_colors[property] = value; }
		public Color GetColor(string property) { Color c; return m_colors.TryGetValue(property, out c) ? c : Color.black; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_shared;
		bool m_instanced;
		/// <summary>As in Unity, giving the renderer a shared material drops its own copy: the next read of
		/// `material` copies the new one.</summary>
		public Material sharedMaterial { get { return m_shared; } set { m_shared = value; m_instanced = false; } }
		public Material material
		{
			get
			{
				if (!m_instanced) { m_shared = new Material(m_shared); m_instanced = true; }
				return m_shared;
			}
		}
		internal override void AfterClone() { m_instanced = false; }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Collider : Component
	{
		/// <summary>Corners of the collider's volume in local space.</summary>
		internal virtual Vector3[] LocalCorners() { return new Vector3[0]; }
		/// <summary>
		/// Hits are tested against the world-space axis-aligned box around the collider's corners,
		/// so a rotated box or a mesh is hit anywhere in that box; Unity tests the oriented box or
		/// the mesh's own triangles.
		/// </summary>
		internal bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3[] corners = LocalCorners();
			if (corners.Length == 0) return false;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			foreach (Vector3 c in corners)
			{
				Vector3 w = transform.TransformPoint(c);
				for (int i = 0; i < 3; i++) { min[i] = Math.Min(min[i], w[i]); max[i] = Math.Max(max[i], w[i]); }
			}
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ray.direction[i]) < 1e-8f)
				{
					if (ray.origin[i] < min[i] - 1e-4f || ray.origin[i] > max[i] + 1e-4f) return false;
					continue;
				}
				float a = (min[i] - ray.origin[i]) / ray.direction[i], b = (max[i] - ray.origin[i]) / ray.direction[i];
				if (a > b) { float t = a; a = b; b = t; }
				tMin = Math.Max(tMin, a); tMax = Math.Min(tMax, b);
				if (tMin > tMax) return false;
			}
			// A ray that starts inside the box reports a hit at distance 0 here, unlike Unity,
			// whose raycasts do not detect a collider they start inside.
			distance = tMin;
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Vector3[] LocalCorners()
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = center + new Vector3(((i & 1) == 0 ? -0.5f : 0.5f) * size.x, ((i & 2) == 0 ? -0.5f : 0.5f) * size.y, ((i & 4) == 0 ? -0.5f : 0.5f) * size.z);
			return corners;
		}
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override Vector3[] LocalCorners() { return sharedMesh == null ? new Vector3[0] : sharedMesh.vertices; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The first enabled camera in the scene, or the one the host made main.</summary>
		public static Camera main
		{
			// Tags are ignored here and the first enabled camera is returned, whereas Unity
			// returns the first enabled camera tagged MainCamera.
			get
			{
				foreach (Camera c in Player.All<Camera>()) if (c.enabled) return c;
				return null;
			}
		}
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		float m_aspect = float.NaN;
		/// <summary>The pixel rect's aspect unless one was set.</summary>
		public float aspect
		{
			get { Rect p = pixelRect; return !float.IsNaN(m_aspect) ? m_aspect : p.height == 0 ? 1f : p.width / p.height; }
			set { m_aspect = value; }
		}

		/// <summary>
		/// Every camera maps as orthographic here; Unity uses a perspective projection unless the
		/// camera is set orthographic.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect px = pixelRect;
			float u = px.width == 0 ? 0 : (p.x - px.x) / px.width * 2f - 1f, v = px.height == 0 ? 0 : (p.y - px.y) / px.height * 2f - 1f;
			Vector3 local = new Vector3(u * orthographicSize * aspect, v * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Rect px = pixelRect;
			return new Vector3(px.x + (local.x / (orthographicSize * aspect) + 1f) / 2f * px.width,
				px.y + (local.y / orthographicSize + 1f) / 2f * px.height, local.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}
	public class AnimationState
	{
		internal Animation m_owner;
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		internal float m_normalizedTime;
		public float normalizedTime { get { return m_owner.NormalizedTime(this); } set { m_normalizedTime = value; m_owner.Restart(this); } }
		public float length { get { return clip == null ? 0f : clip.length; } }
	}
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState m_playing;
		[NonSerialized] float m_startTime;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s))
				{
					// Only the component's default clip gets a state in this stub; Unity also has
					// a state for each clip added to the component, and its enumerator lists them
					// all.
					AnimationClip c = clip != null && clip.name == name ? clip : null;
					if (c == null) return null;
					m_states[name] = s = new AnimationState { m_owner = this, clip = c, name = name };
				}
				return s;
			}
		}
		public IEnumerator GetEnumerator()
		{
			List<AnimationState> all = new List<AnimationState>();
			if (clip != null) all.Add(this[clip.name]);
			return all.GetEnumerator();
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			m_playing = s; s.m_normalizedTime = s.speed < 0 && s.m_normalizedTime == 0f ? 1f : s.m_normalizedTime;
			m_startTime = Time.time;
			return true;
		}
		internal void Restart(AnimationState s) { if (m_playing == s) m_startTime = Time.time; }
		internal float NormalizedTime(AnimationState s)
		{
			if (m_playing != s || s.length <= 0f) return s.m_normalizedTime;
			return s.m_normalizedTime + (Time.time - m_startTime) * s.speed / s.length;
		}
		public bool isPlaying { get { return m_playing != null && IsPlaying(m_playing.name); } }
		public bool IsPlaying(string name)
		{
			if (m_playing == null || m_playing.name != name) return false;
			float t = NormalizedTime(m_playing);
			return m_playing.speed >= 0 ? t < 1f : t > 0f;
		}
		public void Stop() { if (m_playing != null) m_playing.m_normalizedTime = 0f; m_playing = null; }
		/// <summary>
		/// Empty here, while Unity's Sample applies the current animation state to the object.
		/// </summary>
		public void Sample() { }
	}

	public struct Particle
	{
		public Vector3 position;
		public float size;
	}
	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEmission = 10f, maxEmission = 10f, emitterVelocityScale = 0.05f;
		public Particle[] particles = new Particle[0];
		public int particleCount { get { return particles.Length; } }
		public void ClearParticles() { particles = new Particle[0]; }
		public void Emit(int count)
		{
			int n = particles.Length;
			Array.Resize(ref particles, n + count);
			for (int i = n; i < particles.Length; i++)
				particles[i] = new Particle { position = transform.position, size = Random.Range(minSize, maxSize) };
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] float m_time, m_startedAt;
		[NonSerialized] bool m_playing;
		public float time
		{
			get { return m_playing ? Position() : m_time; }
			set { m_time = value; m_startedAt = Time.time; }
		}
		float Position()
		{
			float t = m_time + Time.time - m_startedAt;
			return loop && clip != null && clip.length > 0 ? t % clip.length : t;
		}
		public bool isPlaying { get { return m_playing && clip != null && (loop || Position() < clip.length); } }
		public void Play() { m_playing = clip != null; m_startedAt = Time.time; }
		public void Stop() { m_playing = false; m_time = 0f; }
	}

	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset(string name, string text) { this.name = name; m_text = text; }
		public string text { get { return m_text; } }
	}
}
