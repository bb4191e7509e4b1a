using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Moves the coins that are flying to the ship (magnet pull or coin-cache burst) each physics step, until they are
/// picked up or gone.
/// </summary>
public class CoinManager : Singleton<CoinManager>
{
    private readonly List<Transform> m_coins = new List<Transform>();

    public void RegisterCoin(Transform coin)
    {
        if (!m_coins.Contains(coin))
        {
            m_coins.Add(coin);
        }
    }

    public void DeregisterCoin(Transform coin)
    {
        m_coins.Remove(coin);
    }

    private void FixedUpdate()
    {
        m_coins.RemoveAll(coin => coin == null || !coin.gameObject.activeInHierarchy);

        foreach (Transform coin in m_coins.ToArray())
        {
            CoinPickUp pickUp = coin.GetComponent<CoinPickUp>();
            if (pickUp == null || !m_coins.Contains(coin))
            {
                continue;
            }

            if (pickUp.CoinCacheEffectActive)
            {
                pickUp.UpdateCoinCacheEffect();
            }
            else if (pickUp.MagnetEffectActive)
            {
                pickUp.UpdateMagnetEffect();
            }
        }
    }
}
