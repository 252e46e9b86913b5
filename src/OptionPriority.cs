using UnityEngine;

/// <summary>
/// This class is a ScriptableObject representation of how to prioritize overriding options.
/// </summary>
public class OptionPriority : ScriptableObject
{
    /// <summary>
    /// Stored paths; nothing in this code reads them.
    /// </summary>
    public string[] m_paths;
}
