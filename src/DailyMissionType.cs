public enum DailyMissionType
{
    DistanceTotal,
    DistanceInSingleRun,
    DistanceInAirTotal,
    DuelDistanceInAir,
    ReachZone,
    JumpTotal,
    PerfectTotal,
    UseFullBoostTotal,
    UseBoostInAirTotal,
    EvadePursuerTotal,
    CollectCoinsTotal,
    CollectMysteryObjectTotal,
    CollectPowerUpTotal,
    CollectCoinsWithMagnetTotal,
}
