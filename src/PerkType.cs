public enum PerkType
{
    Aerodynamic,
    ChargeWings,
    ChargingExtensions,
    ExpertCharging,
    FastMoney,
    FastRecovery,
    MicroCharging,
    MorePowerUps,
    PreCharged,
    Slipstream,
    Stealth,
    NumTypes,
}
