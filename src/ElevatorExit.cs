/*
 * Leads out of the elevator to the scene listed for the current floor, which it reads from the
 * same state variable that Elevator writes.
 */
using UnityEngine;

public class ElevatorExit : MonoBehaviour {
    public string[] m_lockVars;
    public string[] m_exits;

    public string m_currentFloorVar = "war_13_elevatorFloor";

    protected int CurrentFloor {
        get { return StateManager.GetInt( m_currentFloorVar ); }
    }

    public void UpdateExit() {
        // The exit cannot be clicked on floor 0 or when that floor's lock variable is true.
        // m_lockVars and m_exits are both indexed by floor number.
        if ( CurrentFloor == 0 || StateManager.GetBool( m_lockVars[ CurrentFloor ] ) )
            Layer.SetLayerRecursive( gameObject, Layer.GetIgnore( gameObject ) );
        else
            Layer.SetLayerRecursive( gameObject, Layer.GetDefault( gameObject ) );
    }

    protected void Start() {
        UpdateExit();
    }

    protected void OnInputUp( Vector2 pos ) {
        SceneLoader.LoadSceneThroughBlack( m_exits[ CurrentFloor ] );
    }
}
