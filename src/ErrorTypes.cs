using System.Collections.Generic;
using MelriLor.Core;

/// <summary>
/// The error code and the message (a string-table key) shown to the player for each game error.
/// </summary>
public static class ErrorTypes
{
	public class FRError
	{
		public FRError(string errorCode, string messageToUser)
		{
			ErrorCode = errorCode;
			MessageToUser = messageToUser;
		}

		public string ErrorCode { get; private set; }
		public string MessageToUser { get; private set; }
	}

	public static readonly Dictionary<PCubedErrorType, FRError> FRErrors = new Dictionary<PCubedErrorType, FRError>
	{
		{ PCubedErrorType.LostPCubedConnection,     new FRError("FR-001", "ID_ERROR_LOST_CONNECTION") },
		{ PCubedErrorType.DownloadingImageFailed,   new FRError("FR-002", "ID_ERROR_DOWNLOADING_IMAGE") },
		{ PCubedErrorType.OnlineRequired,           new FRError("FR-003", "ID_ERROR_ONLINE_REQUIRED") },
		{ PCubedErrorType.InvalidRewardData,        new FRError("FR-004", "ID_ERROR_INVALID_REWARD") },
		{ PCubedErrorType.InvalidLeaderboardName,   new FRError("FR-005", "ID_ERROR_INVALID_LEADERBOARD") },
		{ PCubedErrorType.RewardTiersInvalid,       new FRError("FR-006", "ID_ERROR_INVALID_REWARD_TIERS") },
		{ PCubedErrorType.CannotConnectPCubedLogin, new FRError("FR-007", "ID_ERROR_CANNOT_LOGIN") },
		{ PCubedErrorType.StoreOffline,             new FRError("FR-008", "ID_ERROR_STORE_OFFLINE") },
		{ PCubedErrorType.PurchaseFailure,          new FRError("FR-009", "ID_ERROR_PURCHASE_FAILED") },
	};

	public static void LogError(PCubedErrorType error)
	{
		FRError info;
		if (FRErrors.TryGetValue(error, out info))
		{
			Log.Error(string.Format("Error {0} ({1}): {2}", info.ErrorCode, error, info.MessageToUser));
		}
		else
		{
			Log.Error("Error: " + error);
		}
	}
}
