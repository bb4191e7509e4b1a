using System;
using UnityEngine;

/// <summary>
/// A value (or random value between two bounds) that applies to a range of section indices.
/// </summary>
[Serializable]
public class RangeData
{
	public int MinIndex;
	[Tooltip("Last index of the range; below MinIndex means open-ended.")]
	public int MaxIndex;
	public int MinValue;
	public int MaxValue;

	public bool IsWithin(int index)
	{
		return index >= MinIndex && (MaxIndex < MinIndex || index <= MaxIndex);
	}

	public int GetValue()
	{
		if (MaxValue <= MinValue)
		{
			return MinValue;
		}
		return UnityEngine.Random.Range(MinValue, MaxValue + 1);
	}
}
