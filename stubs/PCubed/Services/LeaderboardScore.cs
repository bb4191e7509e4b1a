// Stand-in for the PCubed SDK: one ranked entry of a leaderboard.
namespace MelriLor.PCubed.Services
{
	public class LeaderboardScore
	{
		internal LeaderboardScore(long userId, string alias, long score, long rank)
		{
			UserID = userId;
			Alias = alias;
			Score = score;
			Rank = rank;
		}

		public long UserID { get; private set; }
		public string Alias { get; private set; }
		public long Score { get; private set; }
		public long Rank { get; private set; }
	}
}
