namespace Inbox
{
    // Cast from the message's "CustomAction" int (0..14, see ActionHelper).
    public enum GameMessageAction
    {
        None,
        DisableAds,
        AwardSoftCurrency,
        AwardHardCurrency,
        AwardTokens,
        SetPlayerLevel,
        ForceCloudSync,
        AwardPerk,
        AwardPerkSlot,
        AwardPowerUp,
        AwardPerkPack,
        AwardLargePerkPack,
        AwardShips,
        AwardShipSkins,
        AwardShipModules,
    }
}
