using UnityEngine;

/// <summary>
/// This class is a ScriptableObject representation of a user-controlled setting.
/// </summary>
public abstract class Option : ScriptableObject
{
    /// <summary>
    /// Finds the current highest priority setter that references this option, and calls its Go method.
    /// Caller is responsible for ensuring that there is at least one active setter before calling. 
    /// </summary>
    public void ReEvaluate()
    {
        // Picks the setter from the highest-priority active set that names this option; with none
        // active, nothing happens.
        OptionSetter s = OptionManager.GetPrioritySetter(this);
        if (s != null)
            s.Go();
    }
}
