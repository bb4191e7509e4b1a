using UnityEngine;

public static class RandomUtility
{
	/// <summary>
	/// Picks an index with a chance in proportion to its weight (weights below zero count as zero;
	/// if none is above zero, every index is as likely).
	/// </summary>
	public static int WeightedRandom(int[] weights)
	{
		int total = 0;
		foreach (int weight in weights)
			total += Mathf.Max(weight, 0);

		if (total <= 0)
			return Random.Range(0, weights.Length);

		int roll = Random.Range(0, total);
		for (int i = 0; i < weights.Length; ++i)
		{
			roll -= Mathf.Max(weights[i], 0);
			if (roll < 0)
				return i;
		}
		return weights.Length - 1;
	}
}
