using UnityEngine;

/// <summary>
/// Sets the alpha value on two shader blend variables with multiple sinusoidal waves
/// </summary>
[AddComponentMenu("Effects/MultiSineAlpha")]
public class MultiSineAlpha : MonoBehaviour {
	/// <summary>
	/// Not a phase but a speed in radians per second; 0.1 takes about 63 s per cycle.
	/// </summary>
	public float m_phaseA = 0.1f;
	public float m_minA;
	public float m_maxA = 1.0f;

	public float m_phaseB = 0.55f;
	public float m_minB;
	public float m_maxB = 1.0f;

	protected Material m_material;    // A reference to our material

	/// <summary>
	/// Reading renderer.material makes a per-object copy, so blending here never touches the shared
	/// material.
	/// </summary>
	protected void Awake() {
		// Save the material reference
		m_material = renderer.material;
	}

	protected void Update() {
		// Generate a value between -1 and 1
		float sinA = Mathf.Sin(m_phaseA * Time.time);
		// Scale to (0.0 - 1.0) range
		sinA = sinA * 0.5f + 0.5f;
		// Scale to the defined range
		sinA = Mathf.Lerp( m_minA, m_maxA, sinA );

		// Assign the normalized value to the material
		m_material.SetFloat("_Blend1", sinA);


		// Generate a value between -1 and 1
		float sinB = Mathf.Sin(m_phaseB * Time.time);
		// Scale to (0.0 - 1.0) range
		sinB = sinB * 0.5f + 0.5f;
		// Scale to the defined range
		sinB = Mathf.Lerp( m_minB, m_maxB, sinB );

		// Assign the normalized value to the material
		m_material.SetFloat("_Blend2", sinB);
	}
}
