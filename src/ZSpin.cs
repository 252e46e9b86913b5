/*
 * Spins the object about its z axis at m_spinRate degrees per second.
 */
using UnityEngine;

public class ZSpin : MonoBehaviour {
    public float m_spinRate;

    private void Update() {
        transform.rotation = Quaternion.Euler( transform.rotation.eulerAngles + new Vector3( 0, 0, m_spinRate * Time.deltaTime ) );
    }
}
