using System;
using UnityEngine;

/// <summary>
/// A normalised curve (0-1) scaled by a maximum value; with no curve, the maximum throughout.
/// </summary>
[Serializable]
public class MaxCurve
{
	public float MaxValue;
	public AnimationCurve Curve;

	public float Evaluate(float time)
	{
		if (Curve == null || Curve.length == 0)
		{
			return MaxValue;
		}
		return MaxValue * Curve.Evaluate(time);
	}
}
