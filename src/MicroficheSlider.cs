/*
 * Spring-loaded slider that spins a three-digit counter: its offset from centre sets a speed, and
 * whole steps are added to the number the digits show. Start reads the Draggable's clamp range and
 * centres the slider. Update collects fractional steps in m_remainder, and OnDragEnded springs the
 * slider back to centre. When the clues are held, a release near 775 snaps the counter to exactly
 * 775.
 */
using UnityEngine;

public class MicroficheSlider : MonoBehaviour {
	public MicroficheDigit[] m_digits;
	
	public float m_scrollBase = 200.0f;
	public float m_scrollPower = 3.0f;
	public float m_minSoundInterval = 0.05f;
	
	public AudioClip m_sfxUp;
	public AudioClip m_sfxDown;
	
	protected float m_zeroY;
	protected float m_maxY;
	protected float m_minY;
	
	void Start() {
		Draggable draggable = this.GetComponent<Draggable>();
		m_maxY = draggable.m_clampTo.yMax;
		m_minY = draggable.m_clampTo.y;
		m_zeroY = (m_maxY + m_minY)/2.0f;
		this.transform.position = new Vector3(this.transform.position.x, m_zeroY, this.transform.position.z);
	}
	
	protected float m_remainder = 0.0f;
	protected float m_lastSound = 0.0f;
	void Update() {
		// r maps the slider's y from the clamp range onto -1..1, with 0 at the centre.
		float r = (this.transform.position.y-m_minY)/(m_maxY-m_minY)*2.0f - 1.0f;
		// Speed is |r| to the power m_scrollPower with the sign of r kept; at r = 0.5 with the
		// defaults this gives 200 × 0.125 = 25 steps a second.
		m_remainder += m_scrollBase*Mathf.Pow(Mathf.Abs(r), m_scrollPower)*Mathf.Sign(r)*Time.deltaTime;
		if( m_remainder > 1.0f ) {
			// Only whole steps are applied, and the fraction carries over to later frames.
			int steps = Mathf.FloorToInt(m_remainder);
			m_remainder -= steps;
			Divvy(Total() + steps);
			// Sound is limited to one every m_minSoundInterval seconds, however many steps fire.
			if(Time.time > m_lastSound + m_minSoundInterval) {
				m_lastSound = Time.time;
				AudioManager.PlaySFX(m_sfxUp);
			}
		}
		else if( m_remainder < -1.0f ) {
			int steps = Mathf.CeilToInt(m_remainder);
			m_remainder -= steps;
			Divvy(Total() + steps);
			if(Time.time > m_lastSound + m_minSoundInterval) {
				m_lastSound = Time.time;
				AudioManager.PlaySFX(m_sfxDown);
			}
		}
	}
	
	public Microfiche m_microfiche;
	void OnDragEnded() {
		this.transform.position = new Vector3(this.transform.position.x, m_zeroY, this.transform.position.z);
		if( m_microfiche.HasClues() ) {
			int total = Total();
			// A release landing on 773–777 counts as 775, and the leftover fraction is cleared.
			if( total >= 773 && total <= 777) {
				m_remainder = 0.0f;
				m_digits[0].Value = 7;
				m_digits[1].Value = 7;
				m_digits[2].Value = 5;
			}
		}
	}
	
	int Total() {
		return m_digits[0].Value * 100 + m_digits[1].Value *10 + m_digits[2].Value;
	}
	
	void Divvy(int value) {
		if( value < 0 ) {
			// Negative totals wrap into 0–999: -1 becomes 999.
			value = 1000 + value%1000;
		}
		// Splits the value into hundreds, tens and units; values of 1000 or more wrap, so 999 + 1
		// shows 000.
		m_digits[0].Value = value % 1000 / 100;
		m_digits[1].Value = value % 100 / 10;
		m_digits[2].Value = value % 10;
	}
	
}
