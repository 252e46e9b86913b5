using UnityEngine;

public static class Randomx
{
	public static T Element<T>(T[] array)
	{
		return array[Random.Range(0, array.Length)];
	}

	/// <summary>
	/// A point spread uniformly over the triangle abc.
	/// </summary>
	public static Vector3 PointInTriangle(Vector3 a, Vector3 b, Vector3 c)
	{
		float u = Random.value;
		float v = Random.value;
		// Points past the ab-ac diagonal are folded back into the triangle.
		if (u + v > 1f)
		{
			u = 1f - u;
			v = 1f - v;
		}
		return a + (b - a) * u + (c - a) * v;
	}
}
