using UnityEngine;

/// <summary>
/// Type of a state variable.
/// </summary>
public enum StateVarType
{
	Bool,
	Int,
	String,
	Unknown,
}
