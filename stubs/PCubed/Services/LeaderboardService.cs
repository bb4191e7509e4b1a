// Stand-in for the PCubed SDK: posting scores to, and reading ranked scores from, the server's leaderboards.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class LeaderboardService
	{
		public enum ScoreRequestType
		{
			TopScores,
			All,
		}

		readonly Server m_server;

		internal LeaderboardService(Server server)
		{
			m_server = server;
		}

		// TopScores: the first `count`; All: `count` scores around the user's own.
		public void RequestLeaderboard(ScoreRequestType type, string name, int count, Action<LeaderboardReadResult> done)
		{
			Error error = CoreObjectManager.Check(true);
			IList<LeaderboardScore> scores = null;
			if (error == Error.NoError)
			{
				scores = m_server.GetScores(CurrentUserID, name, type == ScoreRequestType.TopScores, count);
				error = scores == null ? Error.Unknown : Error.NoError;
			}
			CoreObjectManager.Answer(error, status => done(new LeaderboardReadResult(status, scores ?? new List<LeaderboardScore>())));
		}

		public void PostScore(int score, string name, string metaData, Action<LeaderboardSubmitResult> done)
		{
			Error error = CoreObjectManager.Check(true);
			if (error == Error.NoError)
			{
				error = m_server.PostScore(CurrentUserID, name, score, metaData);
			}
			CoreObjectManager.Answer(error, status => done(new LeaderboardSubmitResult(status)));
		}

		static long CurrentUserID
		{
			get { return CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID; }
		}
	}
}
