//******************************************************************************
using UnityEngine;

//******************************************************************************
/// <summary>  A state variable name together with its type.
/// 
/// 
/// </summary>
public struct TypedStateVar {
	public StateVarType	type;
	public string		varName;

	/// <summary>
	/// Keeps a state variable's key together with the type used to read and write it in the state
	/// editor.
	/// </summary>
	public TypedStateVar(string varName, StateVarType type) {
		this.varName = varName;
		this.type = type;
	}
}
