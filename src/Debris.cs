//******************************************************************************
using UnityEngine;

//******************************************************************************
/// <summary>  Debris for explosions.
/// 
/// 
/// </summary>
public class Debris : MonoBehaviour {
    //****************************************
    // Unity Interface
    //****************************************
    public float m_rotationSpeedMax = 180.0f;
    /// <summary>
    /// Upper bound for the height at which a piece is destroyed; the lower bound is fixed at -300
    /// in Start.
    /// </summary>
    public float m_maxCrushY = -100.0f;
    public float m_initialSpeedMin = 700.0f;
    public float m_initialSpeedMax = 1200.0f;
    public float m_acceleration = 100.0f;

    public ParticleEmitter m_dustExplosionPrefab;

    public AudioClip[] m_sfx;
    public SpriteUV[] m_debrisSprites;

    //****************************************
    // Members
    //****************************************
    protected float m_rotationSpeed;

    /// <summary>
    /// Downward speed in units per second, growing by m_acceleration every second.
    /// </summary>
    protected float m_speed;
    protected float m_crushY;

    //**************************************************************************
    protected void Start() {
        // Random starting angle; the int overload of Random.Range gives a value from 0 to 359.
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));

        m_rotationSpeed = Random.Range(-m_rotationSpeedMax, m_rotationSpeedMax);

        m_speed = Random.Range(m_initialSpeedMin, m_initialSpeedMax);
        // Each piece gets its own landing height, so the pieces break up at different points.
        m_crushY = Random.Range(-300.0f, m_maxCrushY);

        GetComponent<Sprite>().SetSpriteUV(Randomx.Element(m_debrisSprites));
    }

    //**************************************************************************
    protected void Update() {
        transform.rotation = transform.rotation * Quaternion.Euler(0, 0, m_rotationSpeed * Time.deltaTime);

        m_speed += m_acceleration * Time.deltaTime;
        // For example, a piece starting at 700 with m_acceleration 100 falls at 900 units per
        // second after 2 seconds.
        transform.position = transform.position - Vector3.up * m_speed * Time.deltaTime;

        // When it passes its landing height, the piece spawns dust, plays a random sound and
        // removes itself.
        if (transform.position.y < m_crushY) {
            Instantiate(m_dustExplosionPrefab, transform.position, Quaternion.identity);
            AudioManager.PlaySFX(Randomx.Element(m_sfx));
            Destroy(gameObject);
        }
    }
}
