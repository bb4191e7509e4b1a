public enum RewardType
{
    None,
    SoftCurrency,
    HardCurrency,
    Tokens,
    Coins,
    Perk,
    PerkPack,
    PerkPackLarge,
    PerkSlot,
    PowerUp,
    Ships,
    ShipSkins,
    ShipModules,
}
