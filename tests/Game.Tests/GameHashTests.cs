using System.Linq;
using Xunit;

public class GameHashTests
{
	static float[] Draws(GameHash hash, int section)
	{
		hash.SetSection(section);
		GameRandom random = hash.GetRandom();
		return Enumerable.Range(0, 8).Select(i => random.Range(0f, 1f)).ToArray();
	}

	static GameHash Seeded(int seed)
	{
		var hash = new GameHash();
		hash.SetSeed(seed);
		return hash;
	}

	[Fact]
	public void ASectionGetsTheSameSequenceEveryTime()
	{
		GameHash hash = Seeded(1234);
		float[] first = Draws(hash, 7);
		Draws(hash, 8);

		Assert.Equal(first, Draws(hash, 7));
		Assert.Equal(first, Draws(Seeded(1234), 7));
	}

	[Fact]
	public void DifferentSectionsAndSeedsGetDifferentSequences()
	{
		GameHash hash = Seeded(1234);

		Assert.NotEqual(Draws(hash, 7), Draws(hash, 8));
		Assert.NotEqual(Draws(Seeded(1234), 7), Draws(Seeded(4321), 7));
	}
}
