/*
 * Pairs an OptionBool with a target value: Go writes that value, and Relevant reports the option.
 */
using UnityEngine;

[System.Serializable]
public class OptionSetter
{
	public OptionBool m_bool;
	public bool m_boolValue;
	
	public OptionSetter(Option stateVar)
	{
		// A non-bool Option becomes null here, so Go does nothing.
		m_bool = stateVar as OptionBool;
	}
	
	public void Go()
	{
		if (m_bool != null)
			m_bool.Value = m_boolValue;
	}
	
	public Option Relevant()
	{
		if (m_bool != null)
			return m_bool as Option;
		
		return null;
	}
	
	public void Reset()
	{
		m_bool = null;
		m_boolValue = true;
	}
}
