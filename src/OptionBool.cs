using UnityEngine;

/// <summary>
/// This class is an Option representation of a boolean value.
/// </summary>
public class OptionBool : Option
{
    /// <summary>
    /// The stored value.
    /// </summary>
    protected bool m_value;

    /// <summary>
    /// The accessor for the boolean. Automatically notifies subscribers when the value CHANGES.
    /// </summary>
    public bool Value
    {
        get
        {
            return m_value;
        }
        // Listeners are notified only when the value actually changes, so re-applying the same
        // value is silent.
        set
        {
            bool old = m_value;
            m_value = value;
            if (old != value)
                OptionManager.NotifySubscribers(this);
        }
    }
}
