using System.Collections.Generic;
using MelriLor.Core;

public class PremiumManager : Singleton<PremiumManager>
{
    private List<int> m_collectedShards = new List<int>();

    // The coin doubler is a one-off store purchase.
    public bool CoinDoublerActive
    {
        get { return Profile.PlayerProfile.GameSettings.HasPurchasedDoubler; }
    }

    // Ids of the shards already picked up, kept by ProfileGeneral.
    public List<int> CollectedShards
    {
        get { return m_collectedShards; }
    }
}
