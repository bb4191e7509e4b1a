using MelriLor.Core;
using Profile;
using MelriLor.Store;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Store acts as both a singleton and a static class;
/// All events and properties are static and can be referenced from anywhere.
/// <example>Store.PurchaseProduct(myProduct);</example>
/// </summary>
public class Store : Singleton<Store>
{
    public static event System.Action StoreUpdatedEvent;
    public static event System.Action<MelriLor.Store.Transaction> PurchaseSucceededEvent;
    public static event System.Action<MelriLor.Store.Transaction> PurchaseFinishedEvent;
    public static event System.Action<string> PurchaseFailedEvent;
    public static event System.Action<string> PurchaseCancelledEvent;
    public static event System.Action RestorePurchasesFinishedEvent;
    public static event System.Action<string> RestorePurchasesFailedEvent;

    public const string CurrencyCategory = "currency";
    public const string KitCategory = "kit";
    /// <summary>
    /// Holds the sale type of the most recent PurchaseProduct call. The success callback reads it
    /// later, so overlapping purchases share one value.
    /// </summary>
    private SaleManager.SaleType m_saleType;

    /// <summary>
    /// Gets or sets a value indicating whether the currency catalogue is ready
    /// </summary>
    /// <value><c>true</c> if currency catalogue ready; otherwise, <c>false</c>.</value>
    private bool CatalogueReady { get; set; }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Store"/> is store ready.
    /// </summary>
    /// <value><c>true</c> if is store ready; otherwise, <c>false</c>.</value>
    public bool IsStoreReady
    {
      // Ready only once the manager is ready and at least one StoreUpdated callback has arrived.
      get { return StoreManager.Instance.StoreReady && CatalogueReady; }
    }

    /// <summary>
    /// Called on the first frame of a new scene
    /// </summary>
    void Start()
    {
        // Handlers are attached in Start, so store callbacks before then are not seen here.
        StoreManager.StoreUpdated += OnStoreUpdated;
        StoreManager.PurchaseSucceeded += OnPurchaseSucceeded;
        StoreManager.PurchaseFinished += OnPurchaseFinished;
        StoreManager.PurchaseFailed += OnPurchaseFailed;
        StoreManager.PurchaseCancelled += OnPurchaseCancelled;
        StoreManager.RestorePurchasesFailed += OnRestorePurchasesFailed;
        StoreManager.RestorePurchasesFinished += OnRestorePurchasesFinished;
    }

    /// <summary>
    /// Fetches the latest catalogue of products from the store.
    /// </summary>
    public void UpdateStore()
    {
        StoreManager.Instance.UpdateCatalogue();
    }

    /// <summary>
    /// PurchaseProduct is used to purchase a product.
    /// </summary>
    /// <param name="product">The product to purchase.</param>
    public bool PurchaseProduct(FRStoreProduct product)
    {
        // Bonus sale is checked first, so a product flagged as both a bonus and a price-slash sale
        // counts as a bonus sale.
        if (product.IsOnSale)
        {
            if (product.IsBonusGiftSale)
            {
                this.m_saleType = SaleManager.SaleType.BonusSale;
            }
            else if (product.IsPriceSlashedSale)
            {
                this.m_saleType = SaleManager.SaleType.PriceSlashSale;
            }
            else
            {
                this.m_saleType = SaleManager.SaleType.None;
            }
        }
        else
        {
            this.m_saleType = SaleManager.SaleType.None;
        }
        
        return StoreManager.Instance.PurchaseProduct(product.Product);
    }


        /// <summary>
        /// restores any previous purchases
        /// </summary>
        public void RestorePurchases()
        {
            StoreManager.Instance.RestorePurchases();
    }

    /// <summary>
    /// Attempts to get a product from the Catalogue.
    /// </summary>
    /// <returns><c>true</c>, if product was found in the catalogue, <c>false</c> otherwise.</returns>
    /// <param name="productID">The SKU of the product.</param>
    /// <param name="product">The product to be return via the out parameter.</param>
    public bool TryGetProduct(string productID, out FRStoreProduct product)
    {
        MelriLor.Store.StoreProduct p = null;
        // On a miss the out product is null; on a hit each call makes a new wrapper.
        if (StoreManager.Instance.Catalogue.TryGetProduct(productID, out p))
        {
            product = new FRStoreProduct(p);
            return true;
        }
        product = null;
        return false;
    }

    /// <summary>
    /// Applies the purchase by distributing those artifacts to be given to the player.
    /// </summary>
    /// <param name="product">The product to give.</param>
    private void ApplyCurrencyPurchase(MelriLor.Store.StoreProduct product)
    {
        FRStoreProduct frProduct = new FRStoreProduct(product);

        List<GameReward> rewards = new List<GameReward>();

        // Each currency is granted only when its amount is positive; the same list drives the
        // reward display.
        int amount = frProduct.Coins;
        if (amount > 0)
        {
            rewards.Add( new GameReward(RewardType.SoftCurrency, amount));
            PlayerProfile.SoftCurrency.Increase(amount, ProfileCurrency.ChangeType.Bought, true);
        }

        amount = frProduct.Shards;
        if (amount > 0)
        {
            // Bonus shards are added only when the purchase was started as a bonus sale. Example:
            // 100 shards plus 20 bonus grants 120.
            if(m_saleType == SaleManager.SaleType.BonusSale)
            {
                rewards.Add(new GameReward(RewardType.HardCurrency, amount + frProduct.BonusShards));
                PlayerProfile.HardCurrency.Increase(amount + frProduct.BonusShards, ProfileCurrency.ChangeType.Bought, true);
            }
            else
            {
                rewards.Add(new GameReward(RewardType.HardCurrency, amount));
                PlayerProfile.HardCurrency.Increase(amount, ProfileCurrency.ChangeType.Bought, true);
            }
        }

        amount = frProduct.Artifacts;
        if (amount > 0)
        {
            rewards.Add(new GameReward(RewardType.Tokens, amount));
            PlayerProfile.Tokens.Increase(amount, ProfileCurrency.ChangeType.Bought, true);
        }

        UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(rewards);
    }

    private void ApplyKitPurchase(MelriLor.Store.StoreProduct product)
    {
        FRStoreProduct frProduct = new FRStoreProduct(product);

        // Kit products must carry a SkinID property; without it nothing is unlocked or saved.
        string skinID = string.Empty;

        if (frProduct.Product.Properties != null && frProduct.Product.Properties.ContainsKey("SkinID"))
            skinID = frProduct.Product.Properties["SkinID"];

        if (string.IsNullOrEmpty(skinID))
        {
            Log.Error("Store: Could not find SkinID property in the product: " + product.Identifier);
            return;
        }

        ShipSkinType skinType = ShipSkinTypes.Convert(skinID);

        // Kits always unlock on the first ship in the ShipManager list.
        var shipKitSpecialty = Singleton<ShipManager>.Instance.Ships[0].GetSkinByEnum(skinType);

        Singleton<ShipManager>.Instance.Ships[0].UnlockSkin(shipKitSpecialty, "purchase", false);

        PlayerProfile.Save();
    }

    /// <summary>
    /// Fired when a fresh set of products are available from the store.
    /// </summary>
    private void OnStoreUpdated()
    {
        this.CatalogueReady = true;

        StringBuilder message = new StringBuilder();
        message.Append("Store: Store Updated");

        // Catalogue[i] is read by position, with Products.Count as the bound.
        message.AppendFormat("Product Count: {0}\n", StoreManager.Instance.Catalogue.Products.Count);

        for (int i = 0; i < StoreManager.Instance.Catalogue.Products.Count; i++)
        {
            message.AppendFormat("Product: {0}\n", StoreManager.Instance.Catalogue[i].ToString());
        }

        Log.Debug(message.ToString());

        if (StoreUpdatedEvent != null)
        {
            StoreUpdatedEvent();
        }
    }

    private void OnPurchaseSucceeded(MelriLor.Store.Transaction transaction)
    {
        Log.Debug("Store: Purchase Succeeded: " + transaction.Product.Identifier);

        // Categories other than currency and kit grant nothing, but still go through the steps
        // below.
        if (transaction.Product.Category == Store.CurrencyCategory)
        {
            ApplyCurrencyPurchase(transaction.Product);
        }
        else if (transaction.Product.Category == Store.KitCategory)
        {
            ApplyKitPurchase(transaction.Product);
        }

        // We can safely change this now.
        // If any settings are loaded after this point, they will over write the values.
        PlayerProfile.GameSettings.AdvertisingDisabled = true;
        // Any successful purchase sets both of these disable flags for the profile.
        PlayerProfile.GameSettings.KiipDisabled = true;

        PlayerProfile.Save();

        // Rewards are applied and the profile saved before the transaction is finished with the
        // store manager.
        StoreManager.Instance.FinishTransaction(transaction);

        if (PurchaseSucceededEvent != null)
        {
            PurchaseSucceededEvent(transaction);
        }
    }

    private void OnPurchaseFinished(MelriLor.Store.Transaction transaction)
    {
        Log.Debug("Store: Purchase Finished: " + transaction.Product.Identifier);

        // Counted on every finished purchase, independent of the success handler.
        PlayerProfile.GameStatistics.PurchasesMade++;

        if (PurchaseFinishedEvent != null)
        {
            PurchaseFinishedEvent(transaction);
        }

        MelriLor.Store.StoreProduct product = transaction.Product;
        string receipt = transaction.Receipt;
        IPurchaseInformation pricing = null;

        // First look at the product-specific pricing.
        if (product.PurchaseInformation.Pricing != null)
        {
            pricing = product.PurchaseInformation.Pricing;
        }
        // If there is no product-specific pricing then use the default pricing.
        else if (product.DefaultPurchaseInformation.Pricing != null)
        {
            pricing = product.DefaultPurchaseInformation.Pricing;
        }

        if (pricing == null)
        {
            Log.Debug("No pricing was available for product: " + product.name);
        }
    }

    private void OnPurchaseFailed(string error)
    {
        Log.Debug("Store: Product purchase failed: " + error);

        if (PurchaseFailedEvent != null)
        {
            PurchaseFailedEvent(error);
        }
    }

    private void OnPurchaseCancelled(string error)
    {
        Log.Debug("Store: Product purchase cancelled: " + error);

        if (PurchaseCancelledEvent != null)
        {
            PurchaseCancelledEvent(error);
        }
    }

    private void OnRestorePurchasesFinished()
    {
        Log.Debug("Store: Restoring finished.\n");

        if (RestorePurchasesFinishedEvent != null)
        {
            RestorePurchasesFinishedEvent();
        }
    }

    private void OnRestorePurchasesFailed(string error)
    {
        Log.Debug("Store: Restoring purchases failed: " + error);

        if (RestorePurchasesFailedEvent != null)
        {
            RestorePurchasesFailedEvent(error);
        }
    }
}
