// Stand-in for the PCubed SDK: the answer to a leaderboard request.
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class LeaderboardReadResult
	{
		internal LeaderboardReadResult(RequestStatus error, IList<LeaderboardScore> scores)
		{
			Error = error;
			Scores = scores;
		}

		public RequestStatus Error { get; private set; }
		public IList<LeaderboardScore> Scores { get; private set; }
	}
}
