namespace MelriLor.Store
{
    /// <summary>
    /// The price a store gives for a product.
    /// </summary>
    public interface IPurchaseInformation
    {
        string GetLocalisedPrice();
        decimal GetPrice();
        string GetCurrencyCode();
    }
}
