using System.Collections.Generic;
using MelriLor.Core;

public class PremiumManager : Singleton<PremiumManager>
{
    private const int DoublerCoinMultiplier = 2;

    private List<int> m_collectedShards = new List<int>();

    // The coin doubler is a one-off store purchase, or free on some platforms.
    public bool CoinDoublerActive
    {
        get { return Profile.PlayerProfile.GameSettings.HasPurchasedDoubler || FeatureManager.Instance.FeatureSet.FreeCoinDoubler; }
    }

    // Ids of the shards already picked up, kept by ProfileGeneral.
    public List<int> CollectedShards
    {
        get { return m_collectedShards; }
    }

    // With the doubler, a coin pick-up counts CoinPickUp.CoinMultipler coins instead of the platform's multiplier.
    private void Update()
    {
        CoinPickUp.CoinMultipler = CoinDoublerActive ? DoublerCoinMultiplier : 1;
    }
}
