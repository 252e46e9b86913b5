/*
 * Shakes the main camera on demand through the static CinematicShake, or at random intervals while
 * AutoShake is true. Each shake coroutine plays a clip chosen by duration and swings the camera
 * around a rest position every 0.025 s. The swing's amplitude falls linearly to zero, and the
 * shake may drop debris. CinematicShake uses the latest Shaker to run Awake. A shared count of
 * running shakes decides when the rest position is read and when it is restored.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(DontDestroyOnLoad))]
public class Shaker : MonoBehaviour {
    public AudioClip m_sfx4sec;
    public AudioClip m_sfx5sec;
    public AudioClip m_sfx6sec;
    public bool m_noSound;

    public Debris m_debrisPrefab;
    public Rect m_debrisSpawnArea;

    //min and max shake intensity
    public float m_shakeMinX = 0.8f;
    public float m_shakeMaxX = 2f;
    public float m_shakeMinY = 0.8f;
    public float m_shakeMaxY = 2f;

    //min and max when shaking
    public float m_shakeTimeMin = 1.5f;
    public float m_shakeTimeMax = 5f;

    //min and max seconds between random shakes
    public float m_shakeIntervalMin = 6f;
    public float m_shakeIntervalMax = 12.5f;

    public float m_debrisPerSecond = 4;

    public static bool AutoShake {
        get;
        set;
    }

    protected static Shaker m_instance;
    protected float m_nextShake;
    protected int m_shakes;
    protected Vector3 m_cameraRestPosition;

    public static void CinematicShake() {
        // Cinematic shakes run whether AutoShake is on or not: 1 unit each way on both axes for 4
        // seconds.
        m_instance.StartCoroutine( m_instance.Shake( 1, 1, 4, true ) );
    }
	
	protected void Awake() {
		m_instance = this;
	}
	
	protected void Update() {
        if ( AutoShake && Time.time > m_nextShake ) {
            // The next time is set when a shake starts, so a long shake can overlap the next one.
            m_nextShake = Time.time + Random.Range( m_shakeIntervalMin, m_shakeIntervalMax );
            StartCoroutine( Shake( 
                Random.Range( m_shakeMinX, m_shakeMaxX ),
                Random.Range( m_shakeMinY, m_shakeMaxY ),
                Random.Range( m_shakeTimeMin, m_shakeTimeMax ),
                false
            ) );
        }
	}
	
	protected IEnumerator Shake( float intensityX, float intensityY, float duration, bool cinematic ) {
        if ( !m_noSound ) {
            // Example: a 3 s duration plays m_sfx5sec; under 2.5 s plays the 4-second clip, and 4
            // s or more plays the 6-second clip.
            if ( duration < 2.5f )
                AudioManager.PlaySFX( m_sfx4sec );
            else if ( duration < 4f )
                AudioManager.PlaySFX( m_sfx5sec );
            else
                AudioManager.PlaySFX( m_sfx6sec );
        }

		float startTime = Time.time;
		float endTime = Time.time + duration;
        // Only a shake that starts while none runs takes the camera's position, so overlapping
        // shakes all move about the rest position and the last one to end puts the camera back.
        if ( m_shakes++ == 0 )
            m_cameraRestPosition = Camera.main.transform.position;
        Vector3 cameraStartPosition = m_cameraRestPosition;
        
        while ( Time.time < endTime && ( cinematic || AutoShake ) ) {
            // Falls from 1 at the start toward 0 at endTime; 2 s into a 4 s shake it is 0.5,
            // halving the offset.
            float intensity = 1 - ( Time.time - startTime ) / duration;

            Camera.main.transform.position = cameraStartPosition + intensity * new Vector3( intensityX, intensityY, 0 );
            yield return new WaitForSeconds( 0.025f );
            // Turning AutoShake off ends a non-cinematic shake within one half-swing.
            if ( !cinematic && !AutoShake )
                break;

            Camera.main.transform.position = cameraStartPosition - intensity * new Vector3( intensityX, intensityY, 0 );
            yield return new WaitForSeconds( 0.025f );
            if ( !cinematic && !AutoShake )
                break;

            // Checked once per 0.05 s cycle, so a chance of 0.05 × rate gives about
            // m_debrisPerSecond pieces per second; a rate of 4 gives 20 percent per cycle.
            if ( Random.value < m_debrisPerSecond * 0.05f ) {
                Instantiate( m_debrisPrefab, new Vector3( 
                    Random.Range( m_debrisSpawnArea.x, m_debrisSpawnArea.xMax ),
                    Random.Range( m_debrisSpawnArea.y, m_debrisSpawnArea.yMax ),
                    -900
                ), Quaternion.identity );
            }
        }

        // Restores the rest position, whichever way the loop ended.
        if ( --m_shakes == 0 )
            Camera.main.transform.position = cameraStartPosition;
    }
}
