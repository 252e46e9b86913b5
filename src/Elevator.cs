/*
 * Drives an elevator whose current floor is kept in a state variable, so it lasts across scene
 * loads. MoveToFloor either leaves through m_backNode when already on floor 0, or starts
 * ElevatorMove. ElevatorMove locks skipping, closes the doors, and steps one floor at a time,
 * lighting the matching button. At floor 0 it then loads m_backNode; on other floors it opens the
 * doors and refreshes the exit. Start sets the doors and the button glow from the stored floor.
 */
using UnityEngine;
using System.Collections;

public class Elevator : MonoBehaviour {
    public Sprite m_background;
    public Sprite m_doors;

    public SpriteUV[] m_floorUVs;
    public SpriteUV m_doorsOpenUV;
    public SpriteUV m_doorsClosedUV;

    public string m_backNode;

    public AudioClip m_rumbleSFX;
    public AudioClip m_doorsCloseSFX;
    public AudioClip m_doorsOpenSFX;

    public AudioClip m_elevatorDing;

    public string m_currentFloorVar = "war_13_elevatorFloor";

    public Sprite[] m_buttonGlows;
    public Sprite[] m_zoomupButtonGlows;

    public ElevatorExit m_exit;

    protected bool m_doorsClosed;

    public void MoveToFloor( int floor ) {
        // Choosing the floor already reached does nothing, except on floor 0, where it leaves the
        // elevator.
        if ( CurrentFloor == floor ) {
            if ( floor == 0 )
                SceneLoader.LoadSceneThroughBlack( m_backNode );
        }
        else
            StartCoroutine( ElevatorMove( floor ) );
    }

    protected int CurrentFloor {
        get { return StateManager.GetInt( m_currentFloorVar ); }
        set { StateManager.Set( m_currentFloorVar, value ); }
    }

    protected void Start() {
        GlowButton( CurrentFloor );

        // Floor 0 starts with closed doors; every other floor starts with them open.
        if ( CurrentFloor == 0 ) {
            m_doors.SetSpriteUV( m_doorsClosedUV );
            m_doorsClosed = true;
        }
        else {
            m_doors.SetSpriteUV( m_doorsOpenUV );
            m_doorsClosed = false;
        }
    }

    protected IEnumerator ElevatorMove( int destinationFloor ) {
        // The lockout is released on both branches below, before the scene load or the door
        // animation.
        SkippableLockout.Add();
        Zoomup.Current.Close();

        int floor = CurrentFloor;

        if ( !m_doorsClosed ) {
            AudioManager.PlaySFX( m_doorsCloseSFX );
            yield return m_doors.GetComponent<SpriteAnimation>().PlayBackwards();
        }

        // Example: from floor 3 to floor 1, floor becomes 2 and then 1, each step with a rumble
        // and a button change, about 0.75 s per floor.
        while ( floor != destinationFloor ) {
            if ( floor > destinationFloor ) 
                floor--;
            else
                floor++;

            AudioManager.PlaySFX( m_rumbleSFX );
            yield return new WaitForSeconds( 0.35f );
            GlowButton( floor );
            yield return new WaitForSeconds( 0.4f );
        }

        AudioManager.PlaySFX( m_elevatorDing );

        // Stored only on arrival, so ElevatorExit.UpdateExit below reads the new floor.
        CurrentFloor = floor;

        if ( destinationFloor == 0 ) {
            yield return new WaitForSeconds( 1 );

            SkippableLockout.Subtract();
            SceneLoader.LoadSceneThroughBlack( m_backNode );
        }
        else {
            AudioManager.PlaySFX( m_doorsOpenSFX );
            m_exit.UpdateExit();

            SkippableLockout.Subtract();

            m_doors.GetComponent<SpriteAnimation>().Play();
            m_doorsClosed = false;
        }
    }

    protected void GlowButton( int floor ) {
        // Both glow arrays are indexed by i, so m_zoomupButtonGlows must be at least as long as
        // m_buttonGlows.
        for ( int i = 0; i < m_buttonGlows.Length; i++ ) {
            if ( floor == i ) {
                m_buttonGlows[i].renderer.enabled = true;
                m_zoomupButtonGlows[i].renderer.enabled = true;
            }
            else {
                m_buttonGlows[i].renderer.enabled = false;
                m_zoomupButtonGlows[i].renderer.enabled = false;
            }
        }
    }
}
