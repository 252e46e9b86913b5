using UnityEngine;

public class MicroficheKeypad : MonoBehaviour {
	public MicroficheDigit[] digits;
	public int m_value;
	
	public AudioClip m_sfx;

	/// <summary>
	/// Shifts entry in from the right: 1, 2, 3 pressed gives 321 across digits 2, 1, 0.
	/// </summary>
	protected void OnInputDown() {
		AudioManager.PlaySFX(m_sfx);
		digits[2].Value = digits[1].Value;
		digits[1].Value = digits[0].Value;
		digits[0].Value = m_value;
	}
}
