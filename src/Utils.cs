using System;
using UnityEngine;

/// <summary>
/// Small maths and scene helpers.
/// </summary>
public static class Utils
{
	// Moves 'from' towards 'to' like a damped spring; frame-rate independent.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		float factor = 1.0f - Mathf.Exp(-strength * Mathf.Min(deltaTime, 1.0f));
		return Vector3.Lerp(from, to, factor);
	}

	public static void AddChild(GameObject parent, GameObject child)
	{
		if (parent == null || child == null)
		{
			return;
		}
		child.transform.SetParent(parent.transform, true);
	}

	public static int ToInt32(object value)
	{
		return value == null ? 0 : Convert.ToInt32(value);
	}

	public static void LogToScreen(string text, float x, float y)
	{
		Debug.Log(string.Format("[{0},{1}] {2}", x, y, text));
	}
}
