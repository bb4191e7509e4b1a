// The first nine in the order PowerUp.m_shipEffectName is indexed.
public enum PowerUpType
{
    Magnet,
    Barrier_Next,
    Barrier_End,
    BoostUnlimitedCharge,
    ComboBoost,
    Nuke,
    Gems,
    BoostCharge,
    LightningShard,
    SlowMotion,
    SignalScrambler,
    NumTypes,
}
