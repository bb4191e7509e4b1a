using MelriLor.Core;

// A popup that offers one store product after a run (the upsells of the interstitial screen).
public abstract class ProductUpsellPopup : UIPopup
{
    public UIStoreProduct Product;

    public bool IsInitialised { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Store.PurchaseSucceededEvent += OnPurchaseSucceeded;
    }

    private void OnDisable()
    {
        Store.PurchaseSucceededEvent -= OnPurchaseSucceeded;
    }

    // Bought from here: the offer closes (under the thank-you popup the purchase opens).
    private void OnPurchaseSucceeded(MelriLor.Store.Transaction transaction)
    {
        if (transaction.Product.Identifier == Product.ProductID)
        {
            Singleton<PopupManager>.Instance.ClosePopup<ProductUpsellPopup>();
        }
    }

    public bool Populate()
    {
        Product.Refresh();
        IsInitialised = Product.IsAvailable;
        return IsInitialised;
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}
