// Stand-in for the PCubed SDK: the answer to a posted score.
namespace MelriLor.PCubed.Services
{
	public class LeaderboardSubmitResult
	{
		internal LeaderboardSubmitResult(RequestStatus error)
		{
			Error = error;
		}

		public RequestStatus Error { get; private set; }
	}
}
