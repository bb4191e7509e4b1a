/// <summary>
/// What a saved game holds, as shown to the player when two saves disagree.
/// </summary>
public class ConflictedCloudSave
{
	public int Level;
	public int Experience;
	public int SoftCurrency;
	public int HardCurrency;
	public int Tokens;
	public int GreatestDistance;

	// True if this save has got further than the other one somewhere the player cannot go back from.
	public bool HasProgressBeyond(ConflictedCloudSave other)
	{
		return Level > other.Level
			|| (Level == other.Level && Experience > other.Experience)
			|| GreatestDistance > other.GreatestDistance;
	}

	public override string ToString()
	{
		return string.Format("Level {0} ({1} XP), coins {2}, shards {3}, tokens {4}, best {5}m",
			Level, Experience, SoftCurrency, HardCurrency, Tokens, GreatestDistance);
	}
}
