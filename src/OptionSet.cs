using UnityEngine;

/// <summary>
/// This class is a ScriptableObject that collates a list of OptionSetters, and assigns them a priority.
/// OptionSetter.Go() is called when this OptionSet is added to the OptionManager.
/// IOptionListeners are notified when OptionSetter.Go() is called.
/// </summary>
public class OptionSet : ScriptableObject
{
    /// <summary>
    /// Also the key in the active table; two active sets with equal priority cannot coexist.
    /// </summary>
    public float m_priority;
    public OptionSetter[] m_setters;
}
