// Stand-in for the PCubed SDK: claims a reward the server holds for the user; each reward can be claimed once.
using System;

namespace MelriLor.PCubed.Services
{
	public class RewardService
	{
		public class RewardClaimedData
		{
		}

		readonly Server m_server;

		internal RewardService(Server server)
		{
			m_server = server;
		}

		public AsyncPCubedOperation<RewardClaimedData> ClaimReward(string guid, Action<RequestStatus, Reward> done)
		{
			AsyncPCubedOperation<RewardClaimedData> operation = new AsyncPCubedOperation<RewardClaimedData>();
			Error error = CoreObjectManager.Check(true);
			Reward reward = null;
			if (error == Error.NoError)
			{
				reward = m_server.ClaimReward(CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID, guid);
				error = reward == null ? Error.Unknown : Error.NoError;
			}
			CoreObjectManager.Answer(error, status =>
			{
				operation.Complete(reward != null);
				done(status, reward);
			});
			return operation;
		}
	}
}
