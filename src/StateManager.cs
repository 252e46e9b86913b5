using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's named bool, int and string variables. Only declared names can be read or set:
/// the declarations come from the TextAsset given to LoadStateVariables (StateVariables.txt),
/// one variable a line:
///     type name [default]
/// where type is bool, int or string; a missing default is false, 0 or empty, and a string's
/// default is the rest of the line. Blank lines and lines starting with # are skipped.
/// The profile's vars.txt and the cheat panel's .dmp dumps hold the current values in the same
/// line form, one line for every declared variable.
/// </summary>
public static class StateManager
{
	/// <summary>
	/// Saves and restores the variables with the profile, as vars.txt.
	/// </summary>
	private class ProfileData : IProfileData
	{
		public string FileName
		{
			get { return "vars"; }
		}
		
		public string[] SaveToStrings()
		{
			return GetStateArray();
		}
		
		public void LoadFromStrings(string[] strings)
		{
			LoadStateArray(strings);
		}
	}
	
	private static Dictionary<string, StateVarType> s_types = new Dictionary<string, StateVarType>();
	private static Dictionary<string, object> s_defaults = new Dictionary<string, object>();
	private static Dictionary<string, object> s_values = new Dictionary<string, object>();
	private static Dictionary<string, List<IStateListener>> s_listeners = new Dictionary<string, List<IStateListener>>();
	private static ProfileData s_profileData;
	
	/// <summary>
	/// True once the variable declarations have been read.
	/// </summary>
	public static bool Loaded { get; private set; }
	
	/// <summary>
	/// True while saved values are being restored (a profile or a dump), listeners' calls
	/// included.
	/// </summary>
	public static bool Loading { get; private set; }
	
	public static void LoadStateVariables(TextAsset stateVars)
	{
		if (stateVars == null)
		{
			Debug.LogError("No state variables file given; the state manager is not loaded.");
			return;
		}
		
		s_types.Clear();
		s_defaults.Clear();
		s_values.Clear();
		foreach (string line in stateVars.text.Split('\n'))
		{
			string[] parts = SplitLine(line);
			if (parts == null)
				continue;
			
			StateVarType type = ParseType(parts[0]);
			object value = type == StateVarType.Unknown ? null : ParseValue(type, parts.Length > 2 ? parts[2] : null);
			if (value == null)
			{
				Debug.LogError("Bad state variable declaration: " + line);
				continue;
			}
			s_types[parts[1]] = type;
			s_defaults[parts[1]] = value;
			s_values[parts[1]] = value;
		}
		
		if (s_profileData == null)
		{
			s_profileData = new ProfileData();
			UserProfile.RegisterData(s_profileData);
		}
		Loaded = true;
	}
	
	public static bool Contains(string name)
	{
		return name != null && s_types.ContainsKey(name);
	}
	
	public static bool GetBool(string name)
	{
		object value = GetValue(name, StateVarType.Bool);
		return value == null ? false : (bool)value;
	}
	
	public static int GetInt(string name)
	{
		object value = GetValue(name, StateVarType.Int);
		return value == null ? 0 : (int)value;
	}
	
	public static string GetString(string name)
	{
		object value = GetValue(name, StateVarType.String);
		return value == null ? string.Empty : (string)value;
	}
	
	public static void Set(string name, bool value)
	{
		SetValue(name, StateVarType.Bool, value);
	}
	
	public static void Set(string name, int value)
	{
		SetValue(name, StateVarType.Int, value);
	}
	
	public static void Set(string name, string value)
	{
		SetValue(name, StateVarType.String, value);
	}
	
	public static void Subscribe(string key, IStateListener listener)
	{
		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(key, out listeners))
		{
			listeners = new List<IStateListener>();
			s_listeners[key] = listeners;
		}
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}
	
	public static void Unsubscribe(string key, IStateListener listener)
	{
		List<IStateListener> listeners;
		if (s_listeners.TryGetValue(key, out listeners))
			listeners.Remove(listener);
	}
	
	public static IEnumerable<string> GetBoolKeys()
	{
		return GetKeys(StateVarType.Bool);
	}
	
	public static IEnumerable<string> GetIntKeys()
	{
		return GetKeys(StateVarType.Int);
	}
	
	public static IEnumerable<string> GetStringKeys()
	{
		return GetKeys(StateVarType.String);
	}
	
	/// <summary>
	/// Every declared variable with its current value, one "type name value" line each.
	/// </summary>
	public static string[] GetStateArray()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, StateVarType> pair in s_types)
		{
			object value = s_values[pair.Key];
			string text = pair.Value == StateVarType.Bool ? ((bool)value ? "true" : "false") : value.ToString();
			lines.Add(pair.Value.ToString().ToLower() + " " + pair.Key + " " + text);
		}
		return lines.ToArray();
	}
	
	/// <summary>
	/// Restores the values GetStateArray wrote: every variable goes back to its default first, so
	/// an empty array is a new game. Lines for names no longer declared, or of another type, are
	/// skipped with a warning. Listeners of changed variables are told once each, with Loading
	/// true.
	/// </summary>
	public static void LoadStateArray(string[] lines)
	{
		Dictionary<string, object> previous = new Dictionary<string, object>(s_values);
		Loading = true;
		foreach (KeyValuePair<string, object> pair in s_defaults)
			s_values[pair.Key] = pair.Value;
		
		foreach (string line in lines)
		{
			string[] parts = SplitLine(line);
			if (parts == null)
				continue;
			
			StateVarType type;
			object value = null;
			if (s_types.TryGetValue(parts[1], out type) && ParseType(parts[0]) == type)
				value = ParseValue(type, parts.Length > 2 ? parts[2] : null);
			if (value == null)
				Debug.LogWarning("Skipped saved state line: " + line);
			else
				s_values[parts[1]] = value;
		}
		
		List<IStateListener> notified = new List<IStateListener>();
		foreach (KeyValuePair<string, object> pair in previous)
		{
			if (!pair.Value.Equals(s_values[pair.Key]))
				Notify(pair.Key, notified);
		}
		Loading = false;
	}
	
	private static object GetValue(string name, StateVarType type)
	{
		StateVarType declared;
		if (name == null || !s_types.TryGetValue(name, out declared) || declared != type)
		{
			Debug.LogError("\"" + name + "\" is not a declared " + type.ToString().ToLower() + " state variable.");
			return null;
		}
		return s_values[name];
	}
	
	private static void SetValue(string name, StateVarType type, object value)
	{
		object current = GetValue(name, type);
		if (current == null || current.Equals(value))
			return;
		
		s_values[name] = value;
		Notify(name, new List<IStateListener>());
	}
	
	/// <summary>
	/// Tells the key's listeners not yet in notified. A listener destroyed with its scene without
	/// unsubscribing is dropped instead.
	/// </summary>
	private static void Notify(string key, List<IStateListener> notified)
	{
		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(key, out listeners))
			return;
		
		foreach (IStateListener listener in listeners.ToArray())
		{
			if (listener is MonoBehaviour && !(MonoBehaviour)listener)
			{
				listeners.Remove(listener);
			}
			else if (!notified.Contains(listener))
			{
				notified.Add(listener);
				listener.OnStateChange();
			}
		}
	}
	
	private static List<string> GetKeys(StateVarType type)
	{
		List<string> keys = new List<string>();
		foreach (KeyValuePair<string, StateVarType> pair in s_types)
		{
			if (pair.Value == type)
				keys.Add(pair.Key);
		}
		return keys;
	}
	
	/// <summary>
	/// Splits a "type name [value]" line; null for blank and # lines. The value is everything
	/// after the second space.
	/// </summary>
	private static string[] SplitLine(string line)
	{
		line = line.TrimEnd('\r');
		if (line.Trim() == string.Empty || line.TrimStart().StartsWith("#"))
			return null;
		
		string[] parts = line.TrimStart().Split(new char[] { ' ' }, 3);
		if (parts.Length < 2)
		{
			Debug.LogWarning("Bad state line: " + line);
			return null;
		}
		return parts;
	}
	
	private static StateVarType ParseType(string text)
	{
		switch (text)
		{
		case "bool": return StateVarType.Bool;
		case "int": return StateVarType.Int;
		case "string": return StateVarType.String;
		default: return StateVarType.Unknown;
		}
	}
	
	/// <summary>
	/// The value of text for the type (its default when text is null), or null when it does not
	/// parse.
	/// </summary>
	private static object ParseValue(StateVarType type, string text)
	{
		if (type == StateVarType.String)
			return text ?? string.Empty;
		if (type == StateVarType.Bool)
		{
			bool b;
			if (text == null)
				return false;
			return bool.TryParse(text, out b) ? (object)b : null;
		}
		int i;
		if (text == null)
			return 0;
		return int.TryParse(text, out i) ? (object)i : null;
	}
}
