/*
 * Sends its floor to the elevator when released, and moves itself to the ignore layer at Start
 * when its MetaState is 1.
 */
using UnityEngine;

public class ElevatorButton : MonoBehaviour {
    public Elevator m_elevator;
    public int m_floor;

    protected void Start() {
        if ( GetComponent<MetaState>().State == 1 )
            Layer.SetLayerRecursive( gameObject, Layer.GetIgnore( gameObject ) );
    }

    protected void OnInputUp( Vector2 position ) {
        m_elevator.MoveToFloor( m_floor );
    }

}
