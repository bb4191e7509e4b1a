using MelriLor.Core;
using MelriLor.PCubed;

/// <summary>
/// Keeps the map seed the operator announces, so every player's level (and ghost) uses the same map.
/// </summary>
public class MapSeedManager : Singleton<MapSeedManager>
{
	public int Seed
	{
		get { return Profile.PlayerProfile.GameStatistics.LastMapSeed; }
	}

	public void ReceivedMapSeedAnnouncement(GameMessage message)
	{
		int seed = 0;
		if (!Helpers.TryGetNumericValue(message.Data, GameMessageConstants.MapSeed, seed, out seed))
		{
			Log.Warning("MapSeedManager: announcement without a map seed. " + message);
			return;
		}

		if (seed != Seed)
		{
			Log.Debug("MapSeedManager: new map seed " + seed);
			Profile.PlayerProfile.GameStatistics.LastMapSeed = seed;
			Profile.PlayerProfile.GameStatistics.Save();
		}
	}
}
