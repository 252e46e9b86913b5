/*
 * Animates a decorative fish that swims left and right between random targets. Start randomizes
 * tint and size, faces the fish by its side of the screen, then picks a target. Update steps
 * sprite frames at a rate set by the swim phase and runs a small state machine: ACCEL speeds up to
 * an urgency-scaled cap, TRAVEL cruises, DRIFT slows to a floor once within braking distance, and
 * REST waits a random time before a new target. The sign of the x scale holds the facing that
 * GetNewTarget reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwimmingFish : MonoBehaviour
{
	public float m_baseAnimationDelay = 0.1f;
	public float m_fastAnimationDelay = 0.04f;
	public float m_slowAnimationDelay = 0.15f;
	public SpriteUV [] m_animationFrames;

	/// <summary>
	/// The swim area in local coordinates; targets may lie up to m_offscreenExcessLimit past its
	/// left or right edge.
	/// </summary>
	public Rect m_boundary = new Rect (-480, -360, 960, 720);
	public float m_offscreenExcessLimit = 200;
	public float m_minMovement = 80;
	public float m_maxVelocity = 160;
	public float m_minVelocity = 8;
	public float m_acceleration = 80;
	public float m_deceleration = 48;
	public float m_maxAngle = 35;
	public float m_minUrgency = 0.8f;
	public float m_maxUrgency = 1.2f;
	public float m_restOnTargetTimeMin = 0.3f;
	public float m_restOnTargetTimeMax = 1.2f;
	
	protected enum SwimMode
	{
		ACCEL,
		TRAVEL,
		DRIFT,
		REST,
	}

	protected SwimMode m_swimPhase;
	protected int m_currentFrame;
	protected float m_nextFrameTime;
	protected Vector2 m_targetPosition;
	protected float m_urgency;
	protected float m_velocity;
	protected Color m_color;

	protected void Start ()
	{
		Randomize ();
		GetNewTarget ();
	}

	protected void Randomize ()
	{
		// Each channel is between 0.6 and 1 and then halved, giving a tint of 0.3 to 0.5 with
		// alpha 0.5.
		m_color = new Color (Random.Range (0.6f, 1f), Random.Range (0.6f, 1f), Random.Range (0.6f, 1f), 1f) * 0.5f;
		transform.localScale = new Vector3 (Random.Range (0.4f, 0.6f), Random.Range (0.4f, 0.6f), 1f);
		if (transform.localPosition.x < 0) {
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}

	protected void Update ()
	{
		// The frame delay is m_fastAnimationDelay while accelerating, m_baseAnimationDelay while
		// travelling, and m_slowAnimationDelay while drifting or resting.
		if (m_nextFrameTime < Time.time) {
			if (m_swimPhase == SwimMode.ACCEL) {
				m_nextFrameTime = Time.time + m_fastAnimationDelay;
			} else if (m_swimPhase == SwimMode.TRAVEL) {
				m_nextFrameTime = Time.time + m_baseAnimationDelay;
			} else {
				m_nextFrameTime = Time.time + m_slowAnimationDelay;
			}
			m_currentFrame = (m_currentFrame + 1) % m_animationFrames.Length;
			GetComponent<Sprite> ().SetSpriteUV (m_animationFrames [m_currentFrame]);
			renderer.material.color = m_color;
		}

		switch (m_swimPhase) {
		case SwimMode.ACCEL:
			// With urgency 1.2 and the default values, speed rises by 96 per second up to a cap of
			// 192.
			m_velocity += m_acceleration * m_urgency * Time.deltaTime;
			if (m_velocity >= m_maxVelocity * m_urgency) {
				m_velocity = m_maxVelocity * m_urgency;
				m_swimPhase = SwimMode.TRAVEL;
			}
			// Also checked in ACCEL, so a short hop starts braking before reaching top speed.
			if ((transform.localPosition - new Vector3 (m_targetPosition.x, m_targetPosition.y, transform.localPosition.z)).magnitude <= BrakingDistance ()) {
				m_swimPhase = SwimMode.DRIFT;
			}
			break;
		case SwimMode.TRAVEL:
			if ((transform.localPosition - new Vector3 (m_targetPosition.x, m_targetPosition.y, transform.localPosition.z)).magnitude <= BrakingDistance ()) {
				m_swimPhase = SwimMode.DRIFT;
			}
			break;
		case SwimMode.DRIFT:
			m_velocity -= m_deceleration * Time.deltaTime;
			// The floor keeps the fish moving so it still reaches the target instead of stalling
			// short of it.
			if (m_velocity <= m_minVelocity) {
				m_velocity = m_minVelocity;
			}
			break;
		}

		if (m_swimPhase != SwimMode.REST) {
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, new Vector3 (m_targetPosition.x, m_targetPosition.y, transform.localPosition.z), m_velocity * Time.deltaTime);
			// Arrival means the remaining distance fits in one frame's step; velocity is not
			// reset, so the next ACCEL starts from the current speed.
			if ((transform.localPosition - new Vector3 (m_targetPosition.x, m_targetPosition.y, transform.localPosition.z)).magnitude <= m_velocity * Time.deltaTime) {
				m_swimPhase = SwimMode.REST;
				StartCoroutine (ResumeSwimmingAfterDelay ());
			}
		}
	}

	protected void GetNewTarget ()
	{
		// Past either outer limit the facing is forced back toward the area: beyond the left one
		// it faces right (negative x scale), beyond the right one it faces left.
		if (transform.localPosition.x < m_boundary.x - m_offscreenExcessLimit) {
			transform.localScale = new Vector3 (-Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);
		}
		if (transform.localPosition.x > m_boundary.xMax + m_offscreenExcessLimit) {
			transform.localScale = new Vector3 (Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);
		}
		// A negative x scale means swimming right, so the target is at least m_minMovement ahead
		// and no further than the right outer limit.
		if (transform.localScale.x < 0) {
			m_targetPosition = new Vector2 (Random.Range (transform.localPosition.x + m_minMovement, m_boundary.xMax + m_offscreenExcessLimit), 0f);
		} else {
			m_targetPosition = new Vector2 (Random.Range (m_boundary.x - m_offscreenExcessLimit, transform.localPosition.x - m_minMovement), 0f);
		}
		// Vertical spread is capped at sin(m_maxAngle) times the horizontal distance and clamped
		// to the boundary; 35 degrees over 200 units allows about 115 up or down.
		float targetXDist = Mathf.Abs (m_targetPosition.x - transform.localPosition.x);
		float maxTargetYDist = Mathf.Sin (Mathf.Deg2Rad * m_maxAngle) * targetXDist;
		float yMax = m_boundary.yMax < transform.localPosition.y + maxTargetYDist ? m_boundary.yMax : transform.localPosition.y + maxTargetYDist;
		float yMin = m_boundary.y > transform.localPosition.y - maxTargetYDist ? m_boundary.y : transform.localPosition.y - maxTargetYDist;
		m_targetPosition.y = Random.Range (yMin, yMax);
		// Urgency scales both acceleration and top speed for this leg only.
		m_urgency = Random.Range (m_minUrgency, m_maxUrgency);
		m_swimPhase = SwimMode.ACCEL;
	}

	protected IEnumerator ResumeSwimmingAfterDelay ()
	{
		yield return new WaitForSeconds (Random.Range (m_restOnTargetTimeMin, m_restOnTargetTimeMax));
		GetNewTarget ();
	}

	protected float BrakingDistance ()
	{
		// The distance needed to stop from the current speed at m_deceleration: at 160 units/s and
		// 48, that is 160²/96, about 267.
		return m_velocity * m_velocity / (2f * m_deceleration);
	}
}
