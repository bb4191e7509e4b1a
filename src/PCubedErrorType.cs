public enum PCubedErrorType
{
    NoError,
    PCubedErrorNone = NoError,
    LostPCubedConnection,
    DownloadingImageFailed,
    OnlineRequired,
    InvalidRewardData,
    InvalidLeaderboardName,
    RewardTiersInvalid,
    CannotConnectPCubedLogin,
    StoreOffline,
    PurchaseFailure,
}
