/*
 * Exposes this object's camera as Current on Awake, shifting it half a unit when SystemInfox.IsD3D
 * holds and forcing a 4:3 aspect; disabling clears Current.
 */
using UnityEngine;

[AddComponentMenu("Node/NodeCamera")]
public class NodeCamera : MonoBehaviour
{
    public static Camera Current { get; private set; }

    protected void Awake()
    {
        Current = camera;

        if( SystemInfox.IsD3D )
        {
            transform.Translate( new Vector3( 0.5f, -0.5f, 0.0f ) );
        }

        Current.aspect = 4.0f / 3.0f;
    }

    protected void OnDisable()
    {
        Current = null;
    }
}
