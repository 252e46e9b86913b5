using UnityEngine;

/// <summary>
/// Sets the alpha value of the material color with a sinusoidal wave
/// </summary>
[AddComponentMenu("Effects/MultiSineAlpha")]
public class SineAlpha : MonoBehaviour {
	/// <summary>
	/// Cycles per second; m_phase is a fraction of a cycle, so 0.5 starts half a cycle out.
	/// </summary>
	public float m_frequency = 0.1f;
	public float m_phase;
	public float m_min;
	public float m_max = 1.0f;

	protected Material m_material;    // A reference to our material

	protected void Awake() {
		// Save the material reference
		m_material = renderer.material;
	}

	protected void Update() {
		// Generate a value between -1 and 1
		float sin = Mathf.Sin((m_frequency * Time.time + m_phase)*2*Mathf.PI);
		// Scale to (0.0 - 1.0) range
		sin = sin * 0.5f + 0.5f;
		// Scale to the defined range
		sin = Mathf.Lerp( m_min, m_max, sin );

		// Only alpha is driven; RGB is kept as it is each frame.
		m_material.color = new Color(m_material.color.r, m_material.color.g, m_material.color.b, sin);
	}
}
