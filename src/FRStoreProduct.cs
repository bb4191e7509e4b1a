/*
 * Wraps a store product, parsing integer reward amounts from its string property dictionary once,
 * in the constructor. It exposes the product's name and prices, falling back to an empty string, 0
 * or false when there is no product or pricing. It classifies a sale by a substring of the sale's
 * name and works out the percentage gap between the current price and the default price.
 */
using System;
using MelriLor.Store;
using UnityEngine;

public class FRStoreProduct
{
	public FRStoreProduct(StoreProduct product)
	{
		// A null product leaves m_product null and every count at 0, so each accessor below takes
		// its empty, zero or false branch.
		if(product == null)
		{
			// no product, so return out
			return;
		}
		
		this.m_product = product;

        // Each count stays 0 when its key is missing or its text is not an integer; for example,
        // "12" gives 12, while "ten" or "1.5" leave 0.
        int value = 0;
        if (product.Properties.ContainsKey(CoinPropertyKey) && int.TryParse(product.Properties[CoinPropertyKey], out value))
        {
            Coins = value;
        }

        value = 0;
        if (product.Properties.ContainsKey(ShardPropertyKey) && int.TryParse(product.Properties[ShardPropertyKey], out value))
        {
            Shards = value;
        }

        value = 0;
        if (product.Properties.ContainsKey(ArtifactPropertyKey) && int.TryParse(product.Properties[ArtifactPropertyKey], out value))
        {
            Artifacts = value;
        }

        value = 0;
        if (product.Properties.ContainsKey(ShardBonusPropertyKey) && int.TryParse(product.Properties[ShardBonusPropertyKey], out value))
        {
            BonusShards = value;
        }
	}
	
	public string Identifier
	{ 
		get { return this.m_product != null ? this.m_product.Identifier : string.Empty; }
	}
	
	public string Name
	{ 
		get { return this.m_product != null ? this.m_product.Name : string.Empty; }
	}
	
	public string Description
	{ 
		get { return this.m_product != null ? this.m_product.Description : string.Empty; }
	}

    public int Coins { get; private set; }

    public int Shards { get; private set; }

    public int BonusShards { get; private set; }
	
	public int Artifacts { get; private set; }

	public StoreProduct Product
	{ 
		get { return this.m_product; }
	}
	
	/// <summary>
	/// Current price, read from PurchaseInformation, as a localised display string; DefaultPrice
	/// reads DefaultPurchaseInformation instead.
	/// </summary>
	public string Price
	{ 
		get
		{
			return this.m_product != null && this.m_product.PurchaseInformation.Pricing != null 
				? this.m_product.PurchaseInformation.Pricing.GetLocalisedPrice() 
				: string.Empty;
		}
	}
	
	public decimal PriceValue
	{ 
		get
		{
			return this.m_product != null && this.m_product.PurchaseInformation.Pricing != null 
				? this.m_product.PurchaseInformation.Pricing.GetPrice() 
				: 0;
		}
	}

    /// <summary>
    /// Unlike Price and PriceValue, this reads the default pricing rather than the current pricing.
    /// </summary>
    public string PriceCurrencyCode
    {
        get 
        {
			return this.m_product != null && this.m_product.DefaultPurchaseInformation.Pricing != null 
				? this.m_product.DefaultPurchaseInformation.Pricing.GetCurrencyCode() 
				: string.Empty;
		}
    }
	
	public string DefaultPrice
	{
		get
		{
			return this.m_product != null && this.m_product.DefaultPurchaseInformation.Pricing != null 
				? this.m_product.DefaultPurchaseInformation.Pricing.GetLocalisedPrice() 
				: string.Empty;
		}
	}

	public decimal DefaultPriceValue
	{
		get
		{
			return this.m_product != null && this.m_product.DefaultPurchaseInformation.Pricing != null 
				? this.m_product.DefaultPurchaseInformation.Pricing.GetPrice() 
				: 0;
		}
	}
		
	/// <summary>
	/// True whenever a sale object is attached, whatever its name or prices.
	/// </summary>
	public bool IsOnSale
	{
		get 
        {
			return this.m_product != null && this.m_product.Sale != null;
		}
	}
	
	/// <summary>
	/// Requires both pricings to be present, then matches the sale name case-sensitively, so
	/// "summer_sale" matches but "Summer Sale" does not. A name containing both "sale" and "bonus"
	/// makes this and IsBonusGiftSale true together.
	/// </summary>
	public bool IsPriceSlashedSale
	{
        get
        {
            if (m_product == null || m_product.PurchaseInformation == null || m_product.DefaultPurchaseInformation == null)
            {
                return false;
            }
            if (m_product.PurchaseInformation.Pricing == null || m_product.DefaultPurchaseInformation.Pricing == null)
            {
                return false;
            }
            return (this.IsOnSale && m_product.Sale.Name.Contains("sale") );
        }
	}

    /// <summary>
    /// Same guards as IsPriceSlashedSale, but the sale name must contain the lowercase substring
    /// "bonus".
    /// </summary>
    public bool IsBonusGiftSale
    {
        get
        {
            if (m_product == null || m_product.PurchaseInformation == null || m_product.DefaultPurchaseInformation == null)
            {
                return false;
            }
            if (m_product.PurchaseInformation.Pricing == null || m_product.DefaultPurchaseInformation.Pricing == null)
            {
                return false;
            }
            return (this.IsOnSale && m_product.Sale.Name.Contains("bonus"));
        }
    }
	
	/// <summary>
	/// Returns 0 when there is no product, no sale or a missing pricing, and only then hands the
	/// checked product to the static overload.
	/// </summary>
	public int CalculateDiscount()
	{
        if ( !IsOnSale || m_product.PurchaseInformation == null || m_product.DefaultPurchaseInformation == null
            || m_product.PurchaseInformation.Pricing == null || m_product.DefaultPurchaseInformation.Pricing == null )
        {
            return 0;
        }

        return CalculateDiscount( m_product );
    }

    /// <summary>
    /// Gives the whole-number percentage by which the current price is below the default. It
    /// expects both pricings to be present and a non-zero default price; a current price above the
    /// default gives a negative result.
    /// </summary>
    public static int CalculateDiscount(StoreProduct product)
    {
		decimal price = product.PurchaseInformation.Pricing.GetPrice();
        decimal defaultPrice = product.DefaultPurchaseInformation.Pricing.GetPrice();
        // Equal prices return 0 before the division is reached.
        if (price == defaultPrice)
        {
            return 0;
        }

        // For example, a default of 4.99 and a current price of 2.99 give 2.00 / 4.99 = 0.4008,
        // which rounds to 40; a default of 1.00 and a current price of 1.50 give -50.
        decimal discount = (defaultPrice - price) / defaultPrice;
        return Mathf.RoundToInt( (float)discount * 100);		
	}    
    
	public const string CoinPropertyKey = "coins";

    public const string ShardPropertyKey = "shards";

    public const string ShardBonusPropertyKey = "shardsBonus";

	public const string ArtifactPropertyKey = "artifacts";

	private StoreProduct m_product;
}
