/*
 * Makes a hotspot non-interactive unless the ladder value is one of m_validLadderPositions and the
 * optional m_otherVar flag is false. The layer is rechecked on every enable and on every change to
 * either variable. Subscriptions last only while the component is enabled.
 */
using UnityEngine;

public class LadderBlockedHotspot : MonoBehaviour, IStateListener {
    public int[] m_validLadderPositions;
    public string m_ladderVar = "science_01_ladderPos";
    public string m_otherVar = string.Empty;

    public void OnStateChange() {
        UpdateBlocking();
    }

    protected void OnEnable() {
        StateManager.Subscribe(m_ladderVar, this);
        StateManager.Subscribe(m_otherVar, this);
        UpdateBlocking();
    }

    protected void OnDisable() {
        StateManager.Unsubscribe(m_ladderVar, this);
        StateManager.Unsubscribe(m_otherVar, this);
    }

    protected void UpdateBlocking() {
        bool blocked = true;
        for(int i = 0; i < m_validLadderPositions.Length; i++) {
            if(m_validLadderPositions[i] == StateManager.GetInt(m_ladderVar)) {
                blocked = false;
                break;
            }
        }
        // An empty m_otherVar skips the flag check. With valid positions {2, 3}, a ladder value of
        // 3 and the flag false, the hotspot and its children go to the default layer.
        if(blocked || (m_otherVar != string.Empty && StateManager.GetBool(m_otherVar))) {
            Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
        } else {
            Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
        }
    }
}
