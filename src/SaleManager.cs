/*
 * Each frame picks the highest-priority sale among catalogue products on sale, maps its name to a
 * SaleType and gives the SaleTimer the seconds left. With no sale, it clears the type and sets the
 * expiry to -1. Update then clears the sale and raises SaleEnded when a sale was or is active but
 * the timer is not running.
 */
using System;
using MelriLor.Core;
using MelriLor.Store;
using UnityEngine;
using MelriLor.PCubed;

public class SaleManager : Singleton<SaleManager>
{
    public enum SaleType
    {
        None,
        PriceSlashSale,
        BonusSale
    }

    private const string SaleName = "sale";
    private const string BonusName = "bonus";
    public SaleTimer Timer;

    private SaleType m_activeSale;

    public static event Action SaleEnded;

    public SaleType ActiveSaleType { get { return m_activeSale; } }

    /// <summary>
    /// True only when the network is online and the sale type is not None.
    /// </summary>
    public bool IsOnSale
    {
        get { return NetworkState.IsOnline && m_activeSale > SaleType.None; }
    }

    public void ReceivedSaleAnnouncement(GameMessage message)
    {
    }

    public void Touch()
    {
    }

    private void Awake()
    {
        Timer = GetComponent<SaleTimer>();
    }
	
	private void Update ()
	{
	    bool wasOnSale = IsOnSale;
	    UpdateSales();

	    if ((wasOnSale || IsOnSale) && !Timer.IsActive)
	    {
	        m_activeSale = SaleType.None;
            if (SaleEnded != null)
                SaleEnded();
	    }
	}

    private void UpdateSales()
    {
        SaleInformation concurrentHighestValueSale = null;

        // Only a strictly higher priority replaces the current pick, so among equal priorities the
        // first product found wins.
        foreach (var product in StoreManager.Instance.Catalogue.Products)
        {
            if (product.OnSale)
            {
                if (concurrentHighestValueSale == null)
                {
                    concurrentHighestValueSale = product.Sale;
                    continue;
                }

                if (product.Sale.Priority > concurrentHighestValueSale.Priority)
                {
                    concurrentHighestValueSale = product.Sale;
                    continue;
                }
            }
        }

        if (concurrentHighestValueSale == null)
        {
            EndTimer();
            return;
        }

        OnSaleStarted(concurrentHighestValueSale);
    }

    /// <summary>
    /// A name that matches neither constant leaves the previous type in place. The expiry passed on
    /// is the whole seconds between EpochTimeStamp and Expires, for example 90 for a sale ending a
    /// minute and a half later.
    /// </summary>
    private void OnSaleStarted(SaleInformation sale)
    {
        if (sale.Name == SaleName)
            m_activeSale = SaleType.PriceSlashSale;
        
        if (sale.Name == BonusName)
            m_activeSale = SaleType.BonusSale;

        Timer.SetSaleExpiry((int)(sale.Expires - Helpers.EpochTimeStamp).TotalSeconds);
    }

    private void EndTimer()
    {
        m_activeSale = SaleType.None;
        Timer.SetSaleExpiry(-1);
    }
}
