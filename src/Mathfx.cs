using UnityEngine;

public static class Mathfx
{
	/// <summary>
	/// Cubic ease from 0 to 1 over t in 0..1, leaving 0 with slope startSlope and reaching 1 with
	/// slope endSlope; a negative end slope overshoots 1 a little and settles back.
	/// </summary>
	public static float Cerp01(float startSlope, float endSlope, float t)
	{
		t = Mathf.Clamp01(t);
		float t2 = t * t;
		float t3 = t2 * t;
		return (3f * t2 - 2f * t3) + (t3 - 2f * t2 + t) * startSlope + (t3 - t2) * endSlope;
	}

	/// <summary>
	/// Eases out: fast at the start, slowing to the end.
	/// </summary>
	public static float Sinerp(float start, float end, float t)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
	}

	public static float SmoothStep01(float t)
	{
		return Mathf.SmoothStep(0f, 1f, t);
	}

	public static Rect Lerp(Rect from, Rect to, float t)
	{
		return new Rect(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t),
			Mathf.Lerp(from.width, to.width, t), Mathf.Lerp(from.height, to.height, t));
	}

	/// <summary>
	/// The same angle in degrees within [0, 360).
	/// </summary>
	public static float NormalizeAngle360(float angle)
	{
		angle %= 360f;
		if (angle < 0f)
			angle += 360f;
		return angle;
	}

	public static float TriangleArea(Vector3 a, Vector3 b, Vector3 c)
	{
		return Vector3.Cross(b - a, c - a).magnitude * 0.5f;
	}

	/// <summary>
	/// Quadratic Bezier from p1 to p3, pulled towards p2.
	/// </summary>
	public static Vector2 Bezier(Vector2 p1, Vector2 p2, Vector2 p3, float t)
	{
		float u = 1f - t;
		return p1 * (u * u) + p2 * (2f * u * t) + p3 * (t * t);
	}

	/// <summary>
	/// An arc from start to end that bows to the left of the straight path; with swing 1 the
	/// control point sits half the distance off the midpoint.
	/// </summary>
	public static Vector2 Swing(Vector2 start, Vector2 end, float swing, float t)
	{
		Vector2 d = end - start;
		Vector2 control = (start + end) * 0.5f + new Vector2(-d.y, d.x) * (0.5f * swing);
		return Bezier(start, control, end, t);
	}
}
