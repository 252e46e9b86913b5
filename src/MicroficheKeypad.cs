using UnityEngine;

public class MicroficheKeypad : MonoBehaviour {
	public MicroficheDigit[] digits;
	public int m_value;
	
	public AudioClip m_sfx;

	/// <summary>
	/// Shifts each entry in at digit 0: pressing 1, 2, 3 leaves digits 0, 1, 2 holding 3, 2, 1.
	/// </summary>
	protected void OnInputDown() {
		AudioManager.PlaySFX(m_sfx);
		digits[2].Value = digits[1].Value;
		digits[1].Value = digits[0].Value;
		digits[0].Value = m_value;
	}
}
