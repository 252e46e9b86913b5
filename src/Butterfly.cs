/*
 * Flies a sprite along chained quadratic Bezier segments. After a random delay it appears on a
 * random edge of the boundary and makes a set number of segments aimed roughly at the origin. It
 * then wanders with a wider arc around a new random heading until it leaves the boundary, and
 * re-enters after another delay. Update animates frames, drifts the size and advances along the
 * current segment; GeneratePath builds the next segment from the current position.
 */
using UnityEngine;
using System.Collections;

public class Butterfly : MonoBehaviour 
{
	protected int m_seekPointsRemaining = 0;
	public int m_centerSeekingPoints = 9;
	protected float m_seekAngle;
	public float m_centerSeekingArc = 140.0f;
	public float m_centerFleeingArc = 220.0f;
	public float m_minTimeBetweenCues = 4.0f;
	public float m_maxTimeBetweenCues = 20.0f;
	public float m_initialDelayRandomTime = 5.0f;
	/// <summary>
	/// Spans -440 to 440 in x and -336 to 336 in y, so entry points lie on these edges.
	/// </summary>
	public Rect m_boundary = new Rect(-400 - 40, -300 - 36, 800 + 80, 600 + 72);
	public GameObject m_spriteObject;
	public float m_minScale = 0.4f / 2.5f;
	public float m_maxScale = 1.25f / 2.5f;
	protected float m_sizeT;
	public float m_pathLength = 32.0f;
	protected bool m_hasOldPath = false;

	protected bool m_waiting = false;
	
	public SpriteUV[] m_animationFrames;
	public float m_frameRate = 24.0f;
	
	protected float m_pathProgress;
	public float m_baseSpeed = 0.08f;

	protected Vector2 m_pathPoint1;
	protected Vector2 m_pathPoint2;
	protected Vector2 m_pathPoint3;
	
	protected void Start()
	{
		StartCoroutine(EnterFromOffScreen(Random.Range(0.0f, m_initialDelayRandomTime)));
	}
	
	protected IEnumerator EnterFromOffScreen(float waitTime)
	{
		m_waiting = true;
		yield return new WaitForSeconds(waitTime);
		m_waiting = false;
		
		float edgeChance = Random.value;
		// Each edge gets a quarter chance: top, bottom, left, then right.
		if(edgeChance < 0.25f)
		{
			transform.position = new Vector3(m_boundary.x + Random.value * m_boundary.width, m_boundary.yMax, transform.position.z);
		}
		else if(edgeChance < 0.5f)
		{
			transform.position = new Vector3(m_boundary.x + Random.value * m_boundary.width, m_boundary.y, transform.position.z);
		}
		else if(edgeChance < 0.75f)
		{
			transform.position = new Vector3(m_boundary.x, m_boundary.y + Random.value * m_boundary.height, transform.position.z);
		}
		else
		{
			transform.position = new Vector3(m_boundary.xMax, m_boundary.y + Random.value * m_boundary.height, transform.position.z);
		}
		
		m_seekPointsRemaining = m_centerSeekingPoints;
		// The heading points from the entry point toward the origin, in degrees; e.g. an entry at
		// (440, 0) gives atan2(0, -440) = 180, pointing left.
		m_seekAngle = Mathf.Atan2(-transform.position.y, -transform.position.x) * Mathf.Rad2Deg;
		m_sizeT = Random.value;
		
		// Clearing this gives the first segment a random direction, instead of one that continues
		// the last segment.
		m_hasOldPath = false;
		GeneratePath();
		m_pathProgress = 0.0f;
	}
	
	protected void Update() 
	{
		if(m_waiting)
		{
			return;
		}

		// The frame comes from global time; e.g. 24 fps, 8 frames, time 1.5 s gives 36 % 8 = 4.
		int frame = (int)(Time.time * m_frameRate) % m_animationFrames.Length;
		GetComponent<Sprite>().SetSpriteUV(m_animationFrames[frame]);

		// A random walk of the size, clamped to 0..1.
		m_sizeT += Random.Range(-0.05f, 0.05f) * Time.deltaTime;
		if(m_sizeT > 1.0f) m_sizeT = 1.0f;
		if(m_sizeT < 0.0f) m_sizeT = 0.0f;
		
		float scale = Mathf.Lerp(m_minScale, m_maxScale, m_sizeT);
		transform.localScale = new Vector3(scale, scale, 1.0f);
		
		// Speed grows with size: at minimum scale, progress rises by 0.08 * 0.16 / 0.5 = 0.0256
		// per second, about 39 s per segment; at maximum scale a segment takes 12.5 s.
		m_pathProgress += (m_baseSpeed * scale / m_maxScale) * Time.deltaTime;
		if(m_pathProgress >= 1.0f)
		{
			GeneratePath();
			m_pathProgress = 0.0f;
		}
		
		Vector2 pathPosition = Mathfx.Bezier(m_pathPoint1, m_pathPoint2, m_pathPoint3, m_pathProgress);
		transform.position = new Vector3(pathPosition.x, pathPosition.y, transform.position.z);
		
		// The check waits until the seeking segments are used up, because an entry on the right or
		// top edge already counts as outside. StartCoroutine runs the coroutine to its first yield
		// at once, so m_waiting stops Update before a second re-entry can be scheduled.
		if(m_seekPointsRemaining <= 0 && IsOutOfBounds())
		{
			StartCoroutine(EnterFromOffScreen(Random.Range(m_minTimeBetweenCues, m_maxTimeBetweenCues)));
		}
		
		// Draws a line from the butterfly to the current segment's end point.
		Debug.DrawLine(transform.position, new Vector3(m_pathPoint3.x, m_pathPoint3.y, transform.position.z)); 
	}
	
	protected void GeneratePath()
	{
		m_pathPoint1 = new Vector2(transform.position.x, transform.position.y);
		
		if(!m_hasOldPath)
		{
			float firstAngle = Random.Range(0.0f, Mathf.PI * 2.0f);
			m_pathPoint2 = m_pathPoint1 + (new Vector2(Mathf.Cos(firstAngle), Mathf.Sin(firstAngle)) * m_pathLength);
			m_hasOldPath = true;
		}
		else
		{
			// The new control point continues the direction and distance from the old control
			// point to the old end point, so the curve's tangent stays continuous across segments.
			m_pathPoint2 = m_pathPoint1 + m_pathPoint3 - m_pathPoint2;
		}
			
		float thirdAngle;
		// While seeking, end points fall within ±70 degrees of the heading. Once the last seeking
		// segment is made, the heading is randomized and later segments use ±110 degrees around
		// it.
		if(m_seekPointsRemaining > 0)
		{
			--m_seekPointsRemaining;
			thirdAngle = (m_seekAngle + Random.Range(-m_centerSeekingArc / 2.0f, m_centerSeekingArc / 2.0f)) * Mathf.Deg2Rad;
			
			if(m_seekPointsRemaining == 0)
			{
				m_seekAngle = Random.Range(0.0f, 360.0f);
			}
		}
		else
		{
			thirdAngle = (m_seekAngle + Random.Range(-m_centerFleeingArc / 2.0f, m_centerFleeingArc / 2.0f)) * Mathf.Deg2Rad;
		}
		
		m_pathPoint3 = m_pathPoint2 + (new Vector2(Mathf.Cos(thirdAngle), Mathf.Sin(thirdAngle)) * m_pathLength);
	}
	
	protected bool IsOutOfBounds()
	{
		return !m_boundary.Contains(new Vector2(transform.position.x, transform.position.y));
 	}
}
