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
