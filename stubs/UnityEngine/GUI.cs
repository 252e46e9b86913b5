// Stand-in for the Unity engine (3.x API): the immediate-mode GUI. Nothing is drawn: each call adds
// its text to the host's record of the frame (Player.Screen), and buttons, toggles, sliders and text
// fields answer from the host's input for the frame (Player.Click/Type/Slide, or a tap inside a rect).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public TextAnchor alignment;
		public bool wordWrap;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { alignment = other.alignment; wordWrap = other.wordWrap; } }
		public static GUIStyle none { get { return new GUIStyle(); } }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	public class GUISkin : ScriptableObject
	{
		readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>();
		public GUIStyle box = new GUIStyle(), button = new GUIStyle();
		public GUIStyle label = new GUIStyle(), textField = new GUIStyle();
		public GUIStyle GetStyle(string name)
		{
			GUIStyle s;
			if (!m_styles.TryGetValue(name, out s)) m_styles[name] = s = new GUIStyle();
			return s;
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		internal static string s_click, s_typed;
		internal static int s_typedField, s_slider = -1;
		internal static float s_sliderValue;
		static int s_fields, s_sliders;
		static readonly Stack<Vector2> s_groups = new Stack<Vector2>();
		static GUISkin s_defaultSkin;

		public static GUISkin skin { get; set; }
		public static Color color = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset()
		{
			s_click = s_typed = null; s_slider = -1;
			s_defaultSkin = null;
		}
		internal static void BeginFrame() { s_fields = s_sliders = 0; s_groups.Clear(); }
		internal static void BeginBehaviour()
		{
			if (s_defaultSkin == null) s_defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
			skin = s_defaultSkin; matrix = Matrix4x4.identity; color = contentColor = Color.white; enabled = true;
		}
		internal static void EndFrame()
		{
			if (s_click != null) Debug.Log("(nothing on screen to click: " + s_click + ")");
			s_click = s_typed = null; s_slider = -1;
		}

		internal static void Text(string text) { if (!string.IsNullOrEmpty(text)) Player.Screen.Add(text); }

		/// <summary>True when the host clicks the text this frame, or taps inside the rect.</summary>
		internal static bool Pressed(string text, Rect? rect)
		{
			Player.Screen.Add("[" + text + "]");
			if (!enabled) return false;
			if (s_click != null && s_click == text) { s_click = null; return true; }
			if (rect.HasValue && Input.GetMouseButtonUp(0))
			{
				Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0));
				Vector2 offset = s_groups.Count > 0 ? s_groups.Peek() : Vector2.zero;
				return rect.Value.Contains(new Vector2(p.x, p.y) - offset);
			}
			return false;
		}
		internal static string Field(string text)
		{
			Player.Screen.Add("<" + text + ">");
			if (s_typed != null && s_fields++ == s_typedField) { string t = s_typed; s_typed = null; return t; }
			return text;
		}
		internal static float Slider(float value)
		{
			Player.Screen.Add("<slider " + value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ">");
			if (s_slider >= 0 && s_sliders++ == s_slider) { s_slider = -1; return s_sliderValue; }
			return value;
		}

		public static void Label(Rect position, string text) { Text(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Text(text); }
		public static bool Button(Rect position, string text) { return Pressed(text, position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text, position); }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void BeginGroup(Rect position)
		{
			Vector2 outer = s_groups.Count > 0 ? s_groups.Peek() : Vector2.zero;
			s_groups.Push(outer + new Vector2(position.x, position.y));
		}
		public static void EndGroup() { if (s_groups.Count > 0) s_groups.Pop(); }
	}

	public static class GUILayout
	{
		static readonly GUILayoutOption s_option = new GUILayoutOption();
		/// <summary>
		/// Every layout option here is one shared object that keeps no size, so widths and heights
		/// change nothing; Unity's options carry the given size into layout.
		/// </summary>
		public static GUILayoutOption Width(float w) { return s_option; }
		public static GUILayoutOption Height(float h) { return s_option; }
		public static GUILayoutOption MinWidth(float w) { return s_option; }
		public static GUILayoutOption MaxWidth(float w) { return s_option; }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Text(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Text(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text, null); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text, null); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed(text, null) != value;
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return Mathf.Clamp(GUI.Slider(value), Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
		}
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.BeginGroup(screenRect); }
		public static void EndArea() { GUI.EndGroup(); }
		/// <summary>
		/// The position comes back unchanged, so the view never scrolls; Unity returns the position
		/// as the user drags it.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// Always an empty rect at the origin here, whereas Unity returns the rect of the last
		/// layout control during repaint.
		/// </summary>
		public static Rect GetLastRect() { return new Rect(0, 0, 0, 0); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-(Vector3)pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
